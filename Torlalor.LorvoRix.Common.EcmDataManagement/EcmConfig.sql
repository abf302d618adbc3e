-- EcmConfig.sdf: the parameter definitions of the engine-module data part (006), one table per
-- product family (<Family>ParameterConfig), and the engine types by DO option (EngineDOOptions).
-- The trim, trip and monitor tables are read with SELECT * by column position, so the column order
-- below is the order the code reads: 0 name, 1 system name id, 2 length, 3 scale, 4 range types,
-- 5 min, 6 max, 7 min symbol, 8 max symbol, 10 operation flags, 11 dependencies, 12 selections,
-- 13 unit, 14 precision, 15 special function, 16 parent id. Type holds ParameterTypes bits; NTN and
-- Offset_Data place a RoadRelay parameter. Rows are what a user or a test puts in.

CREATE TABLE ApexDeltaParameterConfig (
    Ecm_System_Name NVARCHAR(100) NOT NULL,
    System_Name_ID INT NOT NULL,
    Length SMALLINT DEFAULT 0 NOT NULL,
    Scale FLOAT DEFAULT 1 NOT NULL,
    Range_Type SMALLINT DEFAULT 0 NOT NULL,
    Min FLOAT DEFAULT 0 NOT NULL,
    Max FLOAT DEFAULT 0 NOT NULL,
    Min_Symbol INT DEFAULT 0 NOT NULL,
    Max_Symbol INT DEFAULT 0 NOT NULL,
    Type INT DEFAULT 0 NOT NULL,
    Operation_Flags INT DEFAULT 0 NOT NULL,
    Dependencies NVARCHAR(4000) DEFAULT '' NOT NULL,
    Selections NVARCHAR(4000) DEFAULT '' NOT NULL,
    Unit_Name INT DEFAULT 0 NOT NULL,
    Precision TINYINT DEFAULT 0 NOT NULL,
    Special_Function NVARCHAR(100) DEFAULT '' NOT NULL,
    Parent_ID INT NULL,
    Tis_ID SMALLINT DEFAULT 0 NOT NULL,
    Audit_Bit INT NULL,
    NTN INT DEFAULT 0 NOT NULL,
    Offset_Data INT DEFAULT 0 NOT NULL
);

CREATE TABLE CelectPlusParameterConfig (
    Ecm_System_Name NVARCHAR(100) NOT NULL,
    System_Name_ID INT NOT NULL,
    Length SMALLINT DEFAULT 0 NOT NULL,
    Scale FLOAT DEFAULT 1 NOT NULL,
    Range_Type SMALLINT DEFAULT 0 NOT NULL,
    Min FLOAT DEFAULT 0 NOT NULL,
    Max FLOAT DEFAULT 0 NOT NULL,
    Min_Symbol INT DEFAULT 0 NOT NULL,
    Max_Symbol INT DEFAULT 0 NOT NULL,
    Type INT DEFAULT 0 NOT NULL,
    Operation_Flags INT DEFAULT 0 NOT NULL,
    Dependencies NVARCHAR(4000) DEFAULT '' NOT NULL,
    Selections NVARCHAR(4000) DEFAULT '' NOT NULL,
    Unit_Name INT DEFAULT 0 NOT NULL,
    Precision TINYINT DEFAULT 0 NOT NULL,
    Special_Function NVARCHAR(100) DEFAULT '' NOT NULL,
    Parent_ID INT NULL,
    Tis_ID SMALLINT DEFAULT 0 NOT NULL,
    Audit_Bit INT NULL,
    NTN INT DEFAULT 0 NOT NULL,
    Offset_Data INT DEFAULT 0 NOT NULL
);

CREATE TABLE CGasParameterConfig (
    Ecm_System_Name NVARCHAR(100) NOT NULL,
    System_Name_ID INT NOT NULL,
    Length SMALLINT DEFAULT 0 NOT NULL,
    Scale FLOAT DEFAULT 1 NOT NULL,
    Range_Type SMALLINT DEFAULT 0 NOT NULL,
    Min FLOAT DEFAULT 0 NOT NULL,
    Max FLOAT DEFAULT 0 NOT NULL,
    Min_Symbol INT DEFAULT 0 NOT NULL,
    Max_Symbol INT DEFAULT 0 NOT NULL,
    Type INT DEFAULT 0 NOT NULL,
    Operation_Flags INT DEFAULT 0 NOT NULL,
    Dependencies NVARCHAR(4000) DEFAULT '' NOT NULL,
    Selections NVARCHAR(4000) DEFAULT '' NOT NULL,
    Unit_Name INT DEFAULT 0 NOT NULL,
    Precision TINYINT DEFAULT 0 NOT NULL,
    Special_Function NVARCHAR(100) DEFAULT '' NOT NULL,
    Parent_ID INT NULL,
    Tis_ID SMALLINT DEFAULT 0 NOT NULL,
    Audit_Bit INT NULL,
    NTN INT DEFAULT 0 NOT NULL,
    Offset_Data INT DEFAULT 0 NOT NULL
);

CREATE TABLE Core2ParameterConfig (
    Ecm_System_Name NVARCHAR(100) NOT NULL,
    System_Name_ID INT NOT NULL,
    Length SMALLINT DEFAULT 0 NOT NULL,
    Scale FLOAT DEFAULT 1 NOT NULL,
    Range_Type SMALLINT DEFAULT 0 NOT NULL,
    Min FLOAT DEFAULT 0 NOT NULL,
    Max FLOAT DEFAULT 0 NOT NULL,
    Min_Symbol INT DEFAULT 0 NOT NULL,
    Max_Symbol INT DEFAULT 0 NOT NULL,
    Type INT DEFAULT 0 NOT NULL,
    Operation_Flags INT DEFAULT 0 NOT NULL,
    Dependencies NVARCHAR(4000) DEFAULT '' NOT NULL,
    Selections NVARCHAR(4000) DEFAULT '' NOT NULL,
    Unit_Name INT DEFAULT 0 NOT NULL,
    Precision TINYINT DEFAULT 0 NOT NULL,
    Special_Function NVARCHAR(100) DEFAULT '' NOT NULL,
    Parent_ID INT NULL,
    Tis_ID SMALLINT DEFAULT 0 NOT NULL,
    Audit_Bit INT NULL,
    NTN INT DEFAULT 0 NOT NULL,
    Offset_Data INT DEFAULT 0 NOT NULL
);

CREATE TABLE DE02ParameterConfig (
    Ecm_System_Name NVARCHAR(100) NOT NULL,
    System_Name_ID INT NOT NULL,
    Length SMALLINT DEFAULT 0 NOT NULL,
    Scale FLOAT DEFAULT 1 NOT NULL,
    Range_Type SMALLINT DEFAULT 0 NOT NULL,
    Min FLOAT DEFAULT 0 NOT NULL,
    Max FLOAT DEFAULT 0 NOT NULL,
    Min_Symbol INT DEFAULT 0 NOT NULL,
    Max_Symbol INT DEFAULT 0 NOT NULL,
    Type INT DEFAULT 0 NOT NULL,
    Operation_Flags INT DEFAULT 0 NOT NULL,
    Dependencies NVARCHAR(4000) DEFAULT '' NOT NULL,
    Selections NVARCHAR(4000) DEFAULT '' NOT NULL,
    Unit_Name INT DEFAULT 0 NOT NULL,
    Precision TINYINT DEFAULT 0 NOT NULL,
    Special_Function NVARCHAR(100) DEFAULT '' NOT NULL,
    Parent_ID INT NULL,
    Tis_ID SMALLINT DEFAULT 0 NOT NULL,
    Audit_Bit INT NULL,
    NTN INT DEFAULT 0 NOT NULL,
    Offset_Data INT DEFAULT 0 NOT NULL
);

CREATE TABLE EchoParameterConfig (
    Ecm_System_Name NVARCHAR(100) NOT NULL,
    System_Name_ID INT NOT NULL,
    Length SMALLINT DEFAULT 0 NOT NULL,
    Scale FLOAT DEFAULT 1 NOT NULL,
    Range_Type SMALLINT DEFAULT 0 NOT NULL,
    Min FLOAT DEFAULT 0 NOT NULL,
    Max FLOAT DEFAULT 0 NOT NULL,
    Min_Symbol INT DEFAULT 0 NOT NULL,
    Max_Symbol INT DEFAULT 0 NOT NULL,
    Type INT DEFAULT 0 NOT NULL,
    Operation_Flags INT DEFAULT 0 NOT NULL,
    Dependencies NVARCHAR(4000) DEFAULT '' NOT NULL,
    Selections NVARCHAR(4000) DEFAULT '' NOT NULL,
    Unit_Name INT DEFAULT 0 NOT NULL,
    Precision TINYINT DEFAULT 0 NOT NULL,
    Special_Function NVARCHAR(100) DEFAULT '' NOT NULL,
    Parent_ID INT NULL,
    Tis_ID SMALLINT DEFAULT 0 NOT NULL,
    Audit_Bit INT NULL,
    NTN INT DEFAULT 0 NOT NULL,
    Offset_Data INT DEFAULT 0 NOT NULL
);

CREATE TABLE EncoreParameterConfig (
    Ecm_System_Name NVARCHAR(100) NOT NULL,
    System_Name_ID INT NOT NULL,
    Length SMALLINT DEFAULT 0 NOT NULL,
    Scale FLOAT DEFAULT 1 NOT NULL,
    Range_Type SMALLINT DEFAULT 0 NOT NULL,
    Min FLOAT DEFAULT 0 NOT NULL,
    Max FLOAT DEFAULT 0 NOT NULL,
    Min_Symbol INT DEFAULT 0 NOT NULL,
    Max_Symbol INT DEFAULT 0 NOT NULL,
    Type INT DEFAULT 0 NOT NULL,
    Operation_Flags INT DEFAULT 0 NOT NULL,
    Dependencies NVARCHAR(4000) DEFAULT '' NOT NULL,
    Selections NVARCHAR(4000) DEFAULT '' NOT NULL,
    Unit_Name INT DEFAULT 0 NOT NULL,
    Precision TINYINT DEFAULT 0 NOT NULL,
    Special_Function NVARCHAR(100) DEFAULT '' NOT NULL,
    Parent_ID INT NULL,
    Tis_ID SMALLINT DEFAULT 0 NOT NULL,
    Audit_Bit INT NULL,
    NTN INT DEFAULT 0 NOT NULL,
    Offset_Data INT DEFAULT 0 NOT NULL
);

CREATE TABLE RoadRelay4ParameterConfig (
    Ecm_System_Name NVARCHAR(100) NOT NULL,
    System_Name_ID INT NOT NULL,
    Length SMALLINT DEFAULT 0 NOT NULL,
    Scale FLOAT DEFAULT 1 NOT NULL,
    Range_Type SMALLINT DEFAULT 0 NOT NULL,
    Min FLOAT DEFAULT 0 NOT NULL,
    Max FLOAT DEFAULT 0 NOT NULL,
    Min_Symbol INT DEFAULT 0 NOT NULL,
    Max_Symbol INT DEFAULT 0 NOT NULL,
    Type INT DEFAULT 0 NOT NULL,
    Operation_Flags INT DEFAULT 0 NOT NULL,
    Dependencies NVARCHAR(4000) DEFAULT '' NOT NULL,
    Selections NVARCHAR(4000) DEFAULT '' NOT NULL,
    Unit_Name INT DEFAULT 0 NOT NULL,
    Precision TINYINT DEFAULT 0 NOT NULL,
    Special_Function NVARCHAR(100) DEFAULT '' NOT NULL,
    Parent_ID INT NULL,
    Tis_ID SMALLINT DEFAULT 0 NOT NULL,
    Audit_Bit INT NULL,
    NTN INT DEFAULT 0 NOT NULL,
    Offset_Data INT DEFAULT 0 NOT NULL
);

CREATE TABLE RoadRelay5ParameterConfig (
    Ecm_System_Name NVARCHAR(100) NOT NULL,
    System_Name_ID INT NOT NULL,
    Length SMALLINT DEFAULT 0 NOT NULL,
    Scale FLOAT DEFAULT 1 NOT NULL,
    Range_Type SMALLINT DEFAULT 0 NOT NULL,
    Min FLOAT DEFAULT 0 NOT NULL,
    Max FLOAT DEFAULT 0 NOT NULL,
    Min_Symbol INT DEFAULT 0 NOT NULL,
    Max_Symbol INT DEFAULT 0 NOT NULL,
    Type INT DEFAULT 0 NOT NULL,
    Operation_Flags INT DEFAULT 0 NOT NULL,
    Dependencies NVARCHAR(4000) DEFAULT '' NOT NULL,
    Selections NVARCHAR(4000) DEFAULT '' NOT NULL,
    Unit_Name INT DEFAULT 0 NOT NULL,
    Precision TINYINT DEFAULT 0 NOT NULL,
    Special_Function NVARCHAR(100) DEFAULT '' NOT NULL,
    Parent_ID INT NULL,
    Tis_ID SMALLINT DEFAULT 0 NOT NULL,
    Audit_Bit INT NULL,
    NTN INT DEFAULT 0 NOT NULL,
    Offset_Data INT DEFAULT 0 NOT NULL
);

CREATE TABLE VirtualEcmParameterConfig (
    Ecm_System_Name NVARCHAR(100) NOT NULL,
    System_Name_ID INT NOT NULL,
    Length SMALLINT DEFAULT 0 NOT NULL,
    Scale FLOAT DEFAULT 1 NOT NULL,
    Range_Type SMALLINT DEFAULT 0 NOT NULL,
    Min FLOAT DEFAULT 0 NOT NULL,
    Max FLOAT DEFAULT 0 NOT NULL,
    Min_Symbol INT DEFAULT 0 NOT NULL,
    Max_Symbol INT DEFAULT 0 NOT NULL,
    Type INT DEFAULT 0 NOT NULL,
    Operation_Flags INT DEFAULT 0 NOT NULL,
    Dependencies NVARCHAR(4000) DEFAULT '' NOT NULL,
    Selections NVARCHAR(4000) DEFAULT '' NOT NULL,
    Unit_Name INT DEFAULT 0 NOT NULL,
    Precision TINYINT DEFAULT 0 NOT NULL,
    Special_Function NVARCHAR(100) DEFAULT '' NOT NULL,
    Parent_ID INT NULL,
    Tis_ID SMALLINT DEFAULT 0 NOT NULL,
    Audit_Bit INT NULL,
    NTN INT DEFAULT 0 NOT NULL,
    Offset_Data INT DEFAULT 0 NOT NULL
);

CREATE TABLE EngineDOOptions (
    Engine_Type NVARCHAR(100) NOT NULL,
    Engine_Emission NVARCHAR(100) NOT NULL,
    DO_Options NVARCHAR(100) NOT NULL
);

-- 005: system names by id (4.2 ids of upgraded specs) and the 4.3 ids of 5.x system names (CE hot specs)
CREATE TABLE SystemNameMap (
    System_Name NVARCHAR(100) NOT NULL,
    System_Name_ID INT NOT NULL,
    Token_Number INT DEFAULT 0 NOT NULL,
    SystemNameId_42 INT NULL,
    English_String NVARCHAR(255) NULL
);

CREATE TABLE [4_3SpecSystemNameMap] (
    SystemName_ID_4_3 INT NOT NULL,
    SystemName_ID_5 INT NOT NULL
);
