-- PowerSpec_User_Data.sdf: the specs a user keeps (part 005). Blobs are written by
-- Torlalor.LorvoRix.Common.Serialization.BinaryFormatter; Version is the program version that wrote the row.
CREATE TABLE EngineSpecDatabase (Spec_Id int IDENTITY(1,1) PRIMARY KEY, Profile image, Parameters image, Spec_Info image, Version nvarchar(20));
CREATE TABLE GearingSpecDatabase (Spec_Id int IDENTITY(1,1) PRIMARY KEY, Profile image, Calculation_Data image, Spec_Info image, Equipment_Data image, Version nvarchar(20));
CREATE TABLE GearingSpecDatabase_China (Spec_Id int IDENTITY(1,1) PRIMARY KEY, Profile image, Calculation_Data image, Spec_Info image, Equipment_Data image, Version nvarchar(20));
CREATE TABLE GearingSpecDatabase_Brazil (Spec_Id int IDENTITY(1,1) PRIMARY KEY, Profile image, Calculation_Data image, Spec_Info image, Equipment_Data image, Version nvarchar(20));
CREATE TABLE RoadRelaySpecDatabase (Spec_Id int IDENTITY(1,1) PRIMARY KEY, Spec_Info image, Parameters image, Version nvarchar(20));
CREATE TABLE Register_PCID_Table (PCID nvarchar(100), Description nvarchar(255), Version nvarchar(20));
