-- Tables of PowerSpec_Program_Data.sdf that part 003 reads: fault descriptions by fault code.
-- One statement a line. (The demo database also holds the report tables of ReportTables.sql.)
CREATE TABLE Fault_Codes (FaultCode_Id INT NOT NULL, Resource_Id INT NOT NULL)
CREATE TABLE Fault_Description (Resource_Id INT NOT NULL, Description_EN NVARCHAR(1000))
-- Demo data: the default fleet and the vehicles ReportDataInput.ResetVehicleData puts in the demo database.
INSERT INTO Company_Table (Company_Name) VALUES ('DefaultCompany')
INSERT INTO Fleet_Table (Company_ID, Fleet_Name, Password) VALUES (1, 'DefaultFleet', '')
INSERT INTO Subfleet_Table (Fleet_ID, Subfleet_Name, Password) VALUES (1, 'DefaultSubFleet', '')
INSERT INTO Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version) VALUES (1, 'CM2250', '66666666', 'ISL 2010', '5.3.5.2')
INSERT INTO Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version) VALUES (1, 'CM 850', '22222222', 'ISL 03', '6.4.2.3')
INSERT INTO Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version) VALUES (1, 'CM 870', '33333333', 'ISX 02', '5.5.0.1')
INSERT INTO Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version) VALUES (1, 'CM 876', '44444444', 'ISM 07', '8.1.0.62')
INSERT INTO Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version) VALUES (1, 'CM 2150', '11111111', 'ISB 07', '6.4.1.10')
INSERT INTO Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version) VALUES (1, 'CM 2250', '55555555', 'ISX 2010', '6.16.0.5')
