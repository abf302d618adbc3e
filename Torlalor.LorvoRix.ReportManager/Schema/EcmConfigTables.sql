-- The table of EcmConfig.sdf that part 003 reads besides those of part 006's schema (SystemNameMap, the
-- display names of the system names, is there): the map from the 4.x system-name ids of older QuickCheck
-- reports to today's. One statement a line. Rows are what a user or a test puts in.
CREATE TABLE [4_3_SystemNameMap] (SystemName_ID_4_3 INT NOT NULL, SystemName_ID_5 INT NOT NULL)
