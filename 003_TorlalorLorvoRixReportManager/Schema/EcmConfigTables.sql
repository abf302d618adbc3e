-- Tables of EcmConfig.sdf that part 003 reads besides the parameter tables of part 006: the display names
-- of the system names and the map from the 4.x system-name ids of older QuickCheck reports to today's.
-- One statement a line. Rows are what a user or a test puts in.
CREATE TABLE SystemNameMap (System_Name_ID INT NOT NULL PRIMARY KEY, System_Name NVARCHAR(200), English_String NVARCHAR(500), Token_Number INT)
CREATE TABLE [4_3_SystemNameMap] (SystemName_ID_4_3 INT NOT NULL, SystemName_ID_5 INT NOT NULL)
