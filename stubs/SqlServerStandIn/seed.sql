-- Stand-in for SQL Server: schema and seed rows of SW_ROBOTOOLS, SW_TESTING, SW_DATA_GENERAL, SW_PRODUCT_LINE and BI_AGGR_DB
-- (SW_ROBOTESTS and SW_RNDTOOLS stay empty).
-- T-SQL as SQL Server takes it; the stand-in runs it through its own translator into one SQLite file per database.
-- Batches are separated by GO lines. Enum columns are 4-byte int, as the code's (Enum)(int) unboxing needs.
-- Numbers the tree does not fix (CommandFunctions, TestState, MailFeedbackType, ClientType) follow declaration order from 0.

USE SW_ROBOTOOLS
CREATE TABLE [Software Versions] (
    [Id] int IDENTITY(1,1) NOT NULL,
    [Robot Type] int NOT NULL,
    [Configuration] int NULL,
    [Mainboard Versions] nvarchar(100) NULL,
    [Software Version Path] nvarchar(260) NULL,
    [Software Version Release Id] int NULL,
    [Software Version Test Id] int NULL,
    [ESB] nvarchar(100) NULL,
    [Comments] nvarchar(max) NULL,
    [ROM CRC] int NULL,
    [Cpu Memory Size] nvarchar(50) NULL)
CREATE TABLE [Software Versions Beta] (
    [Id] int IDENTITY(1,1) NOT NULL,
    [Robot Type] int NOT NULL,
    [Configuration] int NULL,
    [Mainboard Versions] nvarchar(100) NULL,
    [Software Version Path] nvarchar(260) NULL,
    [Software Version Release Id] int NULL,
    [Software Version Test Id] int NULL,
    [ESB] nvarchar(100) NULL,
    [Comments] nvarchar(max) NULL,
    [ROM CRC] int NULL,
    [Cpu Memory Size] nvarchar(50) NULL)
-- "Cpu Memory Size" stays NULL: the names of RobotCpuMemorySize are not in the tree (Enum.Parse, Manager.Tables.cs:100).
INSERT INTO [Software Versions] ([Robot Type], [Configuration], [Mainboard Versions], [Software Version Path], [Software Version Release Id], [Software Version Test Id], [ESB], [Comments], [ROM CRC])
VALUES (1, 1, '1,2', 'Software Versions/RS/RS_5_12.hex', 512, 0, 'ESB1,ESB2', N'RS release 5.12', 12345),
       (5, 1, '1,4', 'Software Versions/RK/RK_2_03.bin', 203, 0, NULL, N'RK release 2.03', 23456)
INSERT INTO [Software Versions Beta] ([Robot Type], [Configuration], [Mainboard Versions], [Software Version Path], [Software Version Release Id], [Software Version Test Id], [ESB], [Comments], [ROM CRC])
VALUES (1, 1, '1,2', 'Software Versions/RS/RS_5_13_beta.hex', 512, 13, 'ESB1', N'RS beta 5.13', 12346),
       (5, 1, '1', 'Software Versions/RK/RK_2_04_beta.bin', 203, 4, NULL, N'RK beta 2.04', 23457)

CREATE TABLE [Debug Parameters] (
    [Id] int IDENTITY(1,1) NOT NULL,
    [product family id] int NOT NULL,
    [Debug Type] int NOT NULL,
    [Debug Name] nvarchar(100) NULL,
    [Row Prefix] nvarchar(20) NULL,
    [Debug Row Number] int NULL,
    [Debug Row Param Count] int NULL,
    [Debug String] nvarchar(200) NULL,
    [Debug Group Name] nvarchar(100) NULL,
    [Param 1] nvarchar(100) NULL, [Param 2] nvarchar(100) NULL, [Param 3] nvarchar(100) NULL, [Param 4] nvarchar(100) NULL, [Param 5] nvarchar(100) NULL, [Param 6] nvarchar(100) NULL,
    [Param 7] nvarchar(100) NULL, [Param 8] nvarchar(100) NULL, [Param 9] nvarchar(100) NULL, [Param 10] nvarchar(100) NULL, [Param 11] nvarchar(100) NULL, [Param 12] nvarchar(100) NULL,
    [Param 13] nvarchar(100) NULL, [Param 14] nvarchar(100) NULL, [Param 15] nvarchar(100) NULL, [Param 16] nvarchar(100) NULL, [Param 17] nvarchar(100) NULL, [Param 18] nvarchar(100) NULL,
    [Param 19] nvarchar(100) NULL, [Param 20] nvarchar(100) NULL, [Param 21] nvarchar(100) NULL, [Param 22] nvarchar(100) NULL, [Param 23] nvarchar(100) NULL, [Param 24] nvarchar(100) NULL,
    [Param 25] nvarchar(100) NULL, [Param 26] nvarchar(100) NULL, [Param 27] nvarchar(100) NULL, [Param 28] nvarchar(100) NULL, [Param 29] nvarchar(100) NULL, [Param 30] nvarchar(100) NULL,
    [Param 31] nvarchar(100) NULL, [Param 32] nvarchar(100) NULL, [Param 33] nvarchar(100) NULL, [Param 34] nvarchar(100) NULL, [Param 35] nvarchar(100) NULL, [Param 36] nvarchar(100) NULL,
    [Param 37] nvarchar(100) NULL, [Param 38] nvarchar(100) NULL, [Param 39] nvarchar(100) NULL, [Param 40] nvarchar(100) NULL, [Param 41] nvarchar(100) NULL, [Param 42] nvarchar(100) NULL,
    [Param 43] nvarchar(100) NULL, [Param 44] nvarchar(100) NULL, [Param 45] nvarchar(100) NULL, [Param 46] nvarchar(100) NULL, [Param 47] nvarchar(100) NULL, [Param 48] nvarchar(100) NULL,
    [Param 49] nvarchar(100) NULL, [Param 50] nvarchar(100) NULL, [Param 51] nvarchar(100) NULL, [Param 52] nvarchar(100) NULL, [Param 53] nvarchar(100) NULL, [Param 54] nvarchar(100) NULL,
    [Param 55] nvarchar(100) NULL, [Param 56] nvarchar(100) NULL, [Param 57] nvarchar(100) NULL, [Param 58] nvarchar(100) NULL, [Param 59] nvarchar(100) NULL, [Param 60] nvarchar(100) NULL,
    [Param 61] nvarchar(100) NULL, [Param 62] nvarchar(100) NULL, [Param 63] nvarchar(100) NULL, [Param 64] nvarchar(100) NULL, [Param 65] nvarchar(100) NULL, [Param 66] nvarchar(100) NULL,
    [Param 67] nvarchar(100) NULL, [Param 68] nvarchar(100) NULL, [Param 69] nvarchar(100) NULL, [Param 70] nvarchar(100) NULL, [Param 71] nvarchar(100) NULL, [Param 72] nvarchar(100) NULL,
    [Param 73] nvarchar(100) NULL, [Param 74] nvarchar(100) NULL, [Param 75] nvarchar(100) NULL, [Param 76] nvarchar(100) NULL, [Param 77] nvarchar(100) NULL, [Param 78] nvarchar(100) NULL,
    [Param 79] nvarchar(100) NULL, [Param 80] nvarchar(100) NULL, [Param 81] nvarchar(100) NULL, [Param 82] nvarchar(100) NULL, [Param 83] nvarchar(100) NULL, [Param 84] nvarchar(100) NULL,
    [Param 85] nvarchar(100) NULL, [Param 86] nvarchar(100) NULL, [Param 87] nvarchar(100) NULL, [Param 88] nvarchar(100) NULL, [Param 89] nvarchar(100) NULL, [Param 90] nvarchar(100) NULL,
    [Param 91] nvarchar(100) NULL, [Param 92] nvarchar(100) NULL, [Param 93] nvarchar(100) NULL, [Param 94] nvarchar(100) NULL, [Param 95] nvarchar(100) NULL, [Param 96] nvarchar(100) NULL,
    [Param 97] nvarchar(100) NULL, [Param 98] nvarchar(100) NULL, [Param 99] nvarchar(100) NULL, [Param 100] nvarchar(100) NULL, [Param 101] nvarchar(100) NULL, [Param 102] nvarchar(100) NULL,
    [Param 103] nvarchar(100) NULL, [Param 104] nvarchar(100) NULL, [Param 105] nvarchar(100) NULL, [Param 106] nvarchar(100) NULL, [Param 107] nvarchar(100) NULL, [Param 108] nvarchar(100) NULL,
    [Param 109] nvarchar(100) NULL, [Param 110] nvarchar(100) NULL, [Param 111] nvarchar(100) NULL, [Param 112] nvarchar(100) NULL, [Param 113] nvarchar(100) NULL, [Param 114] nvarchar(100) NULL,
    [Param 115] nvarchar(100) NULL, [Param 116] nvarchar(100) NULL, [Param 117] nvarchar(100) NULL, [Param 118] nvarchar(100) NULL, [Param 119] nvarchar(100) NULL, [Param 120] nvarchar(100) NULL,
    [Param 121] nvarchar(100) NULL, [Param 122] nvarchar(100) NULL, [Param 123] nvarchar(100) NULL, [Param 124] nvarchar(100) NULL, [Param 125] nvarchar(100) NULL, [Param 126] nvarchar(100) NULL,
    [Param 127] nvarchar(100) NULL, [Param 128] nvarchar(100) NULL, [Param 129] nvarchar(100) NULL, [Param 130] nvarchar(100) NULL, [Param 131] nvarchar(100) NULL, [Param 132] nvarchar(100) NULL,
    [Param 133] nvarchar(100) NULL, [Param 134] nvarchar(100) NULL, [Param 135] nvarchar(100) NULL, [Param 136] nvarchar(100) NULL, [Param 137] nvarchar(100) NULL, [Param 138] nvarchar(100) NULL,
    [Param 139] nvarchar(100) NULL, [Param 140] nvarchar(100) NULL, [Param 141] nvarchar(100) NULL, [Param 142] nvarchar(100) NULL, [Param 143] nvarchar(100) NULL, [Param 144] nvarchar(100) NULL,
    [Param 145] nvarchar(100) NULL, [Param 146] nvarchar(100) NULL, [Param 147] nvarchar(100) NULL, [Param 148] nvarchar(100) NULL, [Param 149] nvarchar(100) NULL, [Param 150] nvarchar(100) NULL)
INSERT INTO [Debug Parameters] ([product family id], [Debug Type], [Debug Name], [Row Prefix], [Debug Row Number], [Debug Row Param Count], [Debug String], [Debug Group Name], [Param 1], [Param 2], [Param 3])
VALUES (1, 1, 'Navigation', 'NAV', 1, 3, 'NAV,%d,%d,%d', 'Drive', 'Left speed', 'Right speed', 'Heading'),
       (1, 1, 'Navigation', 'NAV2', 2, 2, 'NAV2,%d,%d', 'Drive', 'Wire signal', 'Wire side', NULL),
       (1, 2, 'Battery', 'BAT', 1, 3, 'BAT,%d,%d,%d', 'Power', 'Voltage', 'Current', 'Temperature'),
       (5, 1, 'Motors', '100', 1, 2, 'MOT,%d,%d', 'Drive', 'Left current', 'Right current', NULL)

CREATE TABLE [Mail Configuration] (
    [Id] int IDENTITY(1,1) NOT NULL,
    [Application Type] nvarchar(50) NULL,
    [Feedback Type] int NULL,
    [Source Mail] nvarchar(200) NULL,
    [User Name] nvarchar(100) NULL,
    [Password] nvarchar(100) NULL,
    [Port] int NULL,
    [Smtp] nvarchar(200) NULL,
    [Mail Adresses] nvarchar(1000) NULL,
    [Max Size] int NULL)
-- The SMTP stand-in: 127.0.0.1, port 2525 (python3 -m aiosmtpd -n -l 127.0.0.1:2525).
INSERT INTO [Mail Configuration] ([Application Type], [Feedback Type], [Source Mail], [User Name], [Password], [Port], [Smtp], [Mail Adresses], [Max Size])
VALUES ('Robotools', 0, 'robotools@mail.example', 'robotools', 'mail-password', 2525, '127.0.0.1', 'support@mail.example,qa@mail.example', 10485760),
       ('Robotools', 1, 'robotools@mail.example', 'robotools', 'mail-password', 2525, 'smtp.example', 'dev@mail.example', 10485760)

CREATE TABLE [Robot Messages] (
    [Id] int IDENTITY(1,1) NOT NULL,
    [Message Type] int NOT NULL,
    [Robot Type] int NOT NULL,
    [Message Id] int NOT NULL,
    [Message] nvarchar(400) NULL,
    [German] nvarchar(400) NULL,
    [French] nvarchar(400) NULL)
INSERT INTO [Robot Messages] ([Message Type], [Robot Type], [Message Id], [Message], [German], [French])
VALUES (0, 1, 1, N'Robot is mowing', N'Roboter mäht', N'Le robot tond'),
       (0, 1, 2, N'Robot is charging', N'Roboter lädt', N'Le robot charge'),
       (1, 1, 10, N'Please check the wire', N'Bitte den Draht prüfen', N'Vérifiez le fil'),
       (2, 5, 20, N'Motor failure', N'Motorfehler', N'Panne moteur'),
       (3, 5, 30, N'Stopped by rain sensor', N'Vom Regensensor gestoppt', N'Arrêté par le capteur de pluie')

CREATE TABLE [Robotools Translate Users] (
    [Id] int IDENTITY(1,1) NOT NULL,
    [User Name] nvarchar(100) NOT NULL,
    [Password] nvarchar(100) NULL,
    [Active] bit NULL, [Translate Tab] bit NULL, [Version Managemant Tab] bit NULL, [Admin Managment] bit NULL,
    [Admin Name] nvarchar(100) NULL,
    [German] bit NULL, [Danish] bit NULL, [French] bit NULL, [Italian] bit NULL, [Norwegian] bit NULL, [Swedish] bit NULL, [Dutch] bit NULL,
    [English Validation] bit NULL, [Language Option] bit NULL, [Export To Excel] bit NULL, [Controller Column] bit NULL,
    [Delete Rows] bit NULL, [First Validation] bit NULL)
INSERT INTO [Robotools Translate Users] ([User Name], [Password], [Active], [Translate Tab], [Version Managemant Tab], [Admin Managment], [Admin Name],
    [German], [Danish], [French], [Italian], [Norwegian], [Swedish], [Dutch], [English Validation], [Language Option], [Export To Excel], [Controller Column], [Delete Rows], [First Validation])
VALUES ('admin', 'admin-password', 1, 1, 1, 1, 'admin', 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1),
       ('translator.de', 'de-password', 1, 1, 0, 0, 'admin', 1, 0, 0, 0, 0, 0, 0, 0, 1, 1, 0, 0, 0),
       ('translator.fr', 'fr-password', 0, 1, 0, 0, 'admin', 0, 0, 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0)

CREATE TABLE [Translations] (
    [Index] int IDENTITY(1,1) NOT NULL,
    [English] nvarchar(1000) NOT NULL,
    [Controller Name] nvarchar(200) NULL,
    [Max Width] float NULL,
    [Font Weight] nvarchar(50) NULL, [Font Family] nvarchar(100) NULL, [Font Style] nvarchar(50) NULL, [Font Stretch] nvarchar(50) NULL,
    [Font Size] float NULL,
    [English Validation] bit NULL,
    [German] nvarchar(1000) NULL, [Danish] nvarchar(1000) NULL, [French] nvarchar(1000) NULL, [Italian] nvarchar(1000) NULL,
    [Norwegian] nvarchar(1000) NULL, [Swedish] nvarchar(1000) NULL, [Dutch] nvarchar(1000) NULL)
INSERT INTO [Translations] ([English], [Controller Name], [Max Width], [Font Weight], [Font Family], [Font Style], [Font Stretch], [Font Size], [English Validation], [German], [French])
VALUES (N'Connect', 'ConnectButton', 120, 'Normal', 'Segoe UI', 'Normal', 'Normal', 12, 1, N'Verbinden', N'Connecter'),
       (N'Disconnect', 'DisconnectButton', 120, 'Normal', 'Segoe UI', 'Normal', 'Normal', 12, 1, N'Trennen', N'Déconnecter'),
       (N'Settings', 'SettingsTab', NULL, 'Bold', 'Segoe UI', 'Normal', 'Normal', 14, 1, N'Einstellungen', N'Paramètres'),
       (N'Battery voltage', 'BatteryLabel', 200, 'Normal', 'Segoe UI', 'Italic', 'Normal', 11, 0, N'Batteriespannung', NULL)
GO

USE SW_DATA_GENERAL
CREATE TABLE [Edge End Reasons] ([edge end reason id] int NOT NULL PRIMARY KEY, [edge end reason description] nvarchar(200) NULL, [German] nvarchar(200) NULL, [French] nvarchar(200) NULL)
INSERT INTO [Edge End Reasons] VALUES (0, N'Edge completed', N'Rand fertig', N'Bordure terminée'), (1, N'Obstacle on the edge', N'Hindernis am Rand', N'Obstacle sur la bordure'), (2, N'Wire signal lost', N'Drahtsignal verloren', N'Signal du fil perdu')
CREATE TABLE [Stop Reasons] ([stop reason id] int NOT NULL PRIMARY KEY, [stop reason description] nvarchar(200) NULL, [German] nvarchar(200) NULL, [French] nvarchar(200) NULL)
INSERT INTO [Stop Reasons] VALUES (0, N'No stop', N'Kein Stopp', N'Pas d''arrêt'), (1, N'Rain', N'Regen', N'Pluie'), (2, N'Low battery', N'Batterie schwach', N'Batterie faible')
CREATE TABLE [Edge Near Wire End Reasons] ([edge near wire end reason id] int NOT NULL PRIMARY KEY, [edge near wire end reason description] nvarchar(200) NULL, [German] nvarchar(200) NULL, [French] nvarchar(200) NULL)
INSERT INTO [Edge Near Wire End Reasons] VALUES (0, N'Completed', N'Fertig', N'Terminé'), (1, N'Too far from the wire', N'Zu weit vom Draht', N'Trop loin du fil')
CREATE TABLE [Departure Disable Reasons] ([departure disable reason id] int NOT NULL PRIMARY KEY, [departure disable reason description] nvarchar(200) NULL, [German] nvarchar(200) NULL, [French] nvarchar(200) NULL)
INSERT INTO [Departure Disable Reasons] VALUES (0, N'None', N'Keiner', N'Aucun'), (1, N'Inactive day', N'Inaktiver Tag', N'Jour inactif')
CREATE TABLE [Operation Stop States] ([operation stop state id] int NOT NULL PRIMARY KEY, [operation stop state description] nvarchar(200) NULL, [German] nvarchar(200) NULL, [French] nvarchar(200) NULL)
INSERT INTO [Operation Stop States] VALUES (0, N'Mowing', N'Mähen', N'Tonte'), (1, N'Searching base', N'Basis suchen', N'Recherche de la base')
CREATE TABLE [Operation Stop Event Types] ([operation stop event type id] int NOT NULL PRIMARY KEY, [operation stop event type description] nvarchar(200) NULL, [German] nvarchar(200) NULL, [French] nvarchar(200) NULL)
INSERT INTO [Operation Stop Event Types] VALUES (0, N'User stop', N'Benutzerstopp', N'Arrêt utilisateur'), (1, N'Failure', N'Störung', N'Panne')
GO

USE SW_PRODUCT_LINE
CREATE TABLE [Model] ([product family id] int NOT NULL, [model id] int NOT NULL, [model name] nvarchar(100) NULL, [product line name] nvarchar(100) NULL, PRIMARY KEY ([product family id], [model id]))
INSERT INTO [Model] VALUES (1, 1, 'RS 630', 'RS line'), (1, 2, 'RS 800', 'RS line'), (2, 1, 'RC 304', 'RC line'), (5, 1, 'RK 1000', 'RK line')
GO

USE BI_AGGR_DB
-- Read by src/Server/Data_History (DataHistoryAPI and its RS/RC/RK subclasses), with the columns its comment names.
-- Rows for the stand-in robots' serial numbers (stubs/DeviceStandIn/Robot.cs: RS1000123, RC2000123, RK5000123); the reason ids
-- are those of the SW_DATA_GENERAL reference tables.
CREATE TABLE [T_OperationStatus_RS_Inc_1] ([SerialNumber] nvarchar(50) NOT NULL, [OperationId] int NOT NULL, [OperationStart] datetime NULL, [OperationEnd] datetime NULL, [ZoneId] int NULL,
    [DepartureDisableReasonId] int NULL, [NearWireEndReasonId] int NULL, [StopReasonId] int NULL, [StopStateId] int NULL, [StopEventTypeId] int NULL)
CREATE TABLE [T_OperationStatus_RC_Inc_1] ([SerialNumber] nvarchar(50) NOT NULL, [OperationId] int NOT NULL, [OperationStart] datetime NULL, [OperationEnd] datetime NULL, [ZoneId] int NULL,
    [DepartureDisableReasonId] int NULL, [NearWireEndReasonId] int NULL, [StopReasonId] int NULL, [StopStateId] int NULL, [StopEventTypeId] int NULL)
CREATE TABLE [T_OperationStatus_RK_Inc_1] ([SerialNumber] nvarchar(50) NOT NULL, [OperationId] int NOT NULL, [OperationStart] datetime NULL, [OperationEnd] datetime NULL, [ZoneId] int NULL,
    [DepartureDisableReasonId] int NULL, [NearWireEndReasonId] int NULL, [StopReasonId] int NULL, [StopStateId] int NULL, [StopEventTypeId] int NULL)
INSERT INTO [T_OperationStatus_RS_Inc_1] VALUES
    ('RS1000123', 1, '2024-05-01 09:00:00', '2024-05-01 10:30:00', 1, NULL, 0, 1, 0, 0),
    ('RS1000123', 2, '2024-05-02 09:00:00', '2024-05-02 09:40:00', 2, 1, 1, 2, 1, 1),
    ('RS1751024068', 1, '2024-05-01 10:00:00', '2024-05-01 11:00:00', 1, NULL, NULL, 0, 0, 0)
INSERT INTO [T_OperationStatus_RC_Inc_1] VALUES ('RC2000123', 1, '2024-05-01 09:00:00', '2024-05-01 10:00:00', 1, NULL, 0, 0, 0, 0)
INSERT INTO [T_OperationStatus_RK_Inc_1] VALUES
    ('RK5000123', 1, '2024-06-01 08:00:00', '2024-06-01 09:15:00', 1, NULL, 0, 1, 0, 0),
    ('RK5000123', 2, '2024-06-02 08:00:00', '2024-06-02 08:20:00', 2, 1, NULL, 2, 1, 1),
    ('RK5000123', 3, '2024-06-03 08:00:00', '2024-06-03 09:00:00', 1, 1, 1, 1, 0, 0)
CREATE TABLE [RS_ToolKit] ([SerialNumber] nvarchar(50) NOT NULL, [ZoneId] int NOT NULL, [ZoneArea] int NULL, [LastUpdate] datetime NULL)
CREATE TABLE [RC_ToolKit] ([SerialNumber] nvarchar(50) NOT NULL, [ZoneId] int NOT NULL, [ZoneArea] int NULL, [LastUpdate] datetime NULL)
CREATE TABLE [RK_ToolKit] ([SerialNumber] nvarchar(50) NOT NULL, [ZoneId] int NOT NULL, [ZoneArea] int NULL, [LastUpdate] datetime NULL)
INSERT INTO [RS_ToolKit] VALUES ('RS1000123', 1, 450, '2024-05-02 09:40:00'), ('RS1000123', 2, 120, '2024-05-02 09:40:00')
INSERT INTO [RC_ToolKit] VALUES ('RC2000123', 1, 300, '2024-05-01 10:00:00')
INSERT INTO [RK_ToolKit] VALUES ('RK5000123', 1, 800, '2024-06-03 09:00:00'), ('RK5000123', 2, 250, '2024-06-02 08:20:00')
GO

USE SW_TESTING
CREATE TABLE [Client] ([ClientID] int NOT NULL PRIMARY KEY, [ClientName] nvarchar(50) NOT NULL)
INSERT INTO [Client] VALUES (1, 'Robotools'), (2, 'Robotest'), (3, 'Devtools')
CREATE TABLE [ClientProject] ([ClientID] int NOT NULL, [ProjectID] int NOT NULL, [ProjectName] nvarchar(50) NULL, PRIMARY KEY ([ClientID], [ProjectID]))
INSERT INTO [ClientProject] VALUES (1, 1, 'Release'), (1, 2, 'Beta'), (1, 3, 'Dev'), (1, 4, 'Debug'), (2, 1, 'Production')
CREATE TABLE [ConnectionType] ([ConnectionTypeID] int NOT NULL PRIMARY KEY, [ConnectionTypeName] nvarchar(50) NOT NULL)
INSERT INTO [ConnectionType] VALUES (0, 'No_connection'), (1, 'Serial_port'), (2, 'Ble'), (3, 'Usb'), (4, 'Http_client')

CREATE TABLE [Test] (
    [TestID] int IDENTITY(1,1) NOT NULL,
    [TestName] nvarchar(100) NOT NULL,
    [RobotType] int NOT NULL,
    [RobotConfiguration] nvarchar(100) NULL,
    [RequiredLoops] int NULL,
    [RequiredTime] time NULL,
    [ButtonText] nvarchar(100) NULL, [ButtonImagePath] nvarchar(260) NULL, [TestMessage] nvarchar(1000) NULL, [TestImagePath] nvarchar(260) NULL,
    [IsTest] bit NULL, [IsCalibration] bit NULL, [IsBITTests] bit NULL, [IsBITCalibration] bit NULL,
    [IndicationID] int NULL,
    [TestDescription] nvarchar(1000) NULL, [WhenToRun] nvarchar(100) NULL,
    [SoftwareReleaseID] int NULL, [SoftwareTestID] int NULL, [MainboardID] int NULL, [APIVersionID] int NULL)
INSERT INTO [Test] ([TestName], [RobotType], [RobotConfiguration], [RequiredLoops], [RequiredTime], [ButtonText], [ButtonImagePath], [TestMessage], [TestImagePath],
    [IsTest], [IsCalibration], [IsBITTests], [IsBITCalibration], [IndicationID], [TestDescription], [WhenToRun], [SoftwareReleaseID], [SoftwareTestID], [MainboardID], [APIVersionID])
VALUES (N'Robot analog values', 1, '1,2', 1, '00:02:00', N'Analog', 'Buttons Icon/analog.png', N'Keep the robot on the bench', 'Test Images/bench.png',
        1, 0, 0, 0, 1, N'Reads the robot A2d values and checks the battery voltage', 'Always', 512, 0, 1, 1),
       (N'Test station parameters', 0, NULL, 1, '00:01:00', N'Station', 'Buttons Icon/station.png', N'Connect the test station', 'Test Images/station.png',
        1, 1, 0, 0, 2, N'Asks the test station for its parameters', 'Always', 0, 0, 0, 1),
       (N'Robot telemetry and station garden', 5, '1', 1, '00:02:00', N'Telemetry', 'Buttons Icon/telemetry.png', N'Put the robot on the test station', 'Test Images/station.png',
        1, 0, 0, 0, 3, N'Reads the RK telemetry and opens garden B of the test station', 'Always', 203, 0, 1, 1),
       (N'Operator check', 5, '1', 1, '00:01:00', N'Operator', 'Buttons Icon/operator.png', N'Stand by the robot', 'Test Images/lift.png',
        1, 0, 0, 0, 4, N'Asks the operator to lift the RK robot', 'Always', 203, 0, 1, 1)
CREATE TABLE [TestDevice] (
    [TestDeviceID] int NOT NULL,
    [TestID] int NOT NULL,
    [DeviceType] int NOT NULL,
    [RobotType] int NOT NULL,
    [DeviceName] nvarchar(50) NULL,
    [DefaultCOM] nvarchar(50) NULL,
    [ConnectionTypeID] int NOT NULL,
    PRIMARY KEY ([TestID], [TestDeviceID]))
-- Device ports: the socat links of the device stand-ins (stubs/start.sh: /dev/ttyUSB7 RK robot, /dev/ttyUSB8 RS robot, /dev/ttyUSB9 test station).
INSERT INTO [TestDevice] VALUES (1, 1, 0, 1, 'Robot', '/dev/ttyUSB8', 1), (1, 2, 1, 0, 'Test station', '/dev/ttyUSB9', 1),
    (1, 3, 0, 5, 'Robot', '/dev/ttyUSB7', 1), (2, 3, 1, 0, 'Test station', '/dev/ttyUSB9', 1), (1, 4, 0, 5, 'Robot', '/dev/ttyUSB7', 1)
CREATE TABLE [TestCommand] (
    [TestCommandID] int IDENTITY(1,1) NOT NULL,
    [TestID] int NOT NULL,
    [CommandID] int NOT NULL,
    [LoopID] int NOT NULL DEFAULT 0,
    [TestDeviceID] int NULL,
    [CommandFunctionID] int NOT NULL,
    [CommandName] nvarchar(100) NULL,
    [APIMessageID] int NULL, [APIMessageType] int NULL, [SubAPIMessageType] int NULL,
    [WaitForResult] bit NULL,
    [CommandParameters] nvarchar(200) NULL, [UserMessage] nvarchar(1000) NULL, [ImagePath] nvarchar(260) NULL,
    [PassNextCommand] int NULL, [FailNextCommand] nvarchar(200) NULL,
    [PassUserMessage] nvarchar(1000) NULL, [FailUserMessage] nvarchar(1000) NULL, [PassImagePath] nvarchar(260) NULL, [FailImagePath] nvarchar(260) NULL,
    [OkButtonText] nvarchar(20) NULL, [CancelButtonText] nvarchar(20) NULL,
    [InternalCommandID] int NULL, [InternalTestID] int NULL, [MaxCommunicationRetry] int NULL, [CommandDelay] int NULL,
    [IsCancelButtonStopTest] bit NULL)
-- CommandFunctionID 1 = User_message, 3 = Api; robot messages 1 = A2d, 2 = Telemetry (RK); station message 22 (Miscellaneous) type 74 =
-- Ate_config_garden with the CommandParameters 'index,...=value,...' (garden type B, 200 m, 1 ohm, open), type 77 = Get_ate_parameters.
-- Loops count from 1 (Testing.Start_test starts at loop 1).
INSERT INTO [TestCommand] ([TestID], [CommandID], [LoopID], [TestDeviceID], [CommandFunctionID], [CommandName], [APIMessageID], [APIMessageType], [SubAPIMessageType],
    [WaitForResult], [CommandParameters], [UserMessage], [ImagePath], [PassNextCommand], [FailNextCommand], [PassUserMessage], [FailUserMessage], [PassImagePath], [FailImagePath],
    [OkButtonText], [CancelButtonText], [InternalCommandID], [InternalTestID], [MaxCommunicationRetry], [CommandDelay], [IsCancelButtonStopTest])
VALUES (1, 1, 1, 1, 3, N'Read A2d', 1, 0, 0, 1, NULL, NULL, NULL, -1, '-1', N'Analog values are good', N'Analog values are out of range', NULL, NULL, 'Ok', 'None', 0, 0, 3, 100, 0),
       (3, 1, 1, 1, 3, N'Read telemetry', 2, 0, 0, 1, NULL, NULL, NULL, 2, '-1', NULL, N'Telemetry values are out of range', NULL, NULL, 'Ok', 'None', 0, 0, 3, 100, 0),
       (3, 2, 1, 2, 3, N'Open garden B', 22, 74, 0, 1, '0,1,2,3=2,2,1,1', NULL, NULL, -1, '-1', N'Station garden is open', N'Station did not answer', NULL, NULL, 'Ok', 'None', 0, 0, 3, 0, 0),
       (4, 1, 1, 1, 1, N'Lift the robot', 0, 0, 0, 0, NULL, N'Lift the robot and press Ok', 'Test Images/lift.png', -1, '-1', NULL, NULL, NULL, NULL, 'Ok', 'Cancel', 0, 0, 1, 0, 1),
       (2, 1, 1, 1, 3, N'Get station parameters', 22, 77, 0, 1, NULL, NULL, NULL, -1, '-1', N'Station answered', N'Station did not answer', NULL, NULL, 'Ok', 'Cancel', 0, 0, 3, 0, 1)
CREATE TABLE [TestCommandParams] (
    [TestCommandParamsID] int IDENTITY(1,1) NOT NULL,
    [TestID] int NOT NULL,
    [CommandID] int NOT NULL,
    [ParamIndex] int NOT NULL,
    [ParamName] nvarchar(100) NULL,
    [MinExpectedValue] int NULL, [MaxExpectedValue] int NULL,
    [AnalizeFunction] int NULL,
    [SamplingTime] int NULL, [SamplingNumber] int NULL, [SamplingDelay] int NULL, [SamplingTimeout] int NULL,
    [RequiredValueMin] int NULL, [RequiredValueMax] int NULL,
    [ExpectedValues] nvarchar(200) NULL, [InputMask] nvarchar(100) NULL, [MaxRetry] int NULL)
INSERT INTO [TestCommandParams] ([TestID], [CommandID], [ParamIndex], [ParamName], [MinExpectedValue], [MaxExpectedValue], [AnalizeFunction],
    [SamplingTime], [SamplingNumber], [SamplingDelay], [SamplingTimeout], [RequiredValueMin], [RequiredValueMax], [ExpectedValues], [InputMask], [MaxRetry])
-- ParamIndex: the RS stand-in's A2d values (battery mV at 7, charge current at 14); RK TelemetryIndex (battery_voltage 35,
-- mainboard_temperature 47).
VALUES (1, 1, 7, N'Battery voltage', 22000, 29000, 0, 1000, 3, 100, 5000, NULL, NULL, '', NULL, 2),
       (1, 1, 14, N'Charge current', 0, 2000, 0, 1000, 3, 100, 5000, NULL, NULL, '', NULL, 2),
       (2, 1, 0, N'Garden type', NULL, NULL, 0, 0, 1, 0, NULL, NULL, NULL, '0,1,2', NULL, 1),
       (3, 1, 35, N'Battery voltage', 22000, 29000, 0, 1000, 3, 100, 5000, NULL, NULL, '', NULL, 2),
       (3, 1, 47, N'Mainboard temperature', 0, 80, 0, 1000, 3, 100, 5000, NULL, NULL, '', NULL, 2)
CREATE TABLE [ClientTest] ([ClientTestID] int IDENTITY(1,1) NOT NULL, [ClientID] int NOT NULL, [ProjectID] int NOT NULL, [TestID] int NOT NULL)
INSERT INTO [ClientTest] ([ClientID], [ProjectID], [TestID]) VALUES (1, 1, 1), (1, 3, 1), (1, 1, 2), (2, 1, 1), (2, 1, 2), (1, 1, 3), (1, 1, 4)
CREATE TABLE [BIT] (
    [TestID] bigint NOT NULL,
    [RobotType] int NOT NULL,
    [RobotConfiguration] nvarchar(100) NULL,
    [BITID] int NOT NULL,
    [BITType] int NOT NULL,
    [TestName] nvarchar(100) NULL,
    [InputParameters] nvarchar(max) NULL, [OutputParameters] nvarchar(max) NULL, [ErrorMessages] nvarchar(max) NULL, [UserMessages] nvarchar(max) NULL,
    [SoftwareReleaseID] int NULL, [SoftwareTestID] int NULL, [MainboardID] int NULL, [APIVersionID] int NULL)
INSERT INTO [BIT] VALUES
    (1001, 1, '1,2', 1, 1, N'Drive motors', '[{"Name":"Speed","Value":50},{"Name":"Duration","Value":3}]', '["Left current","Right current","Errors","Warnings"]',
     '[{"ID":1,"Message":"Left motor current too high"},{"ID":2,"Message":"Right motor current too high"}]',
     '[{"Message_id":1,"Message":"Lift the robot","Image_path":"Test Images/lift.png","OK_button_text":"Ok","Cancel_button_text":"Cancel"}]', 512, 0, 1, 1),
    (1002, 5, '1', 2, 2, N'Tilt sensor', '[]', '["Tilt angle"]', '[{"ID":1,"Message":"Tilt sensor does not answer"}]', '[]', 203, 0, 1, 1),
    -- A normal (BITType 1) RK test for RkAPI.Robot_start_bit; the RK stand-in sets error bit k when input k is negative.
    (1003, 5, '1', 3, 1, N'Blade motor', '[{"Name":"Speed","Value":40},{"Name":"Duration","Value":2}]', '["Blade current","Blade speed"]',
     '[{"ID":1,"Message":"Blade current too high"},{"ID":2,"Message":"Blade speed too low"}]', '[]', 203, 0, 1, 1)
CREATE TABLE [ClientTestResult] (
    [ClientTestResultID] int IDENTITY(1,1) NOT NULL,
    [ClientID] int NOT NULL,
    [TestID] int NOT NULL,
    [ResultDate] datetime NULL,
    [Result] int NULL,
    [ClientVersion] nvarchar(50) NULL, [StationName] nvarchar(100) NULL,
    [ConnectionType] int NULL, [AmbientTemperature] int NULL, [BatteryVoltage] int NULL,
    [RobotType] int NULL, [RobotModelID] int NULL, [RobotBrandID] int NULL, [RobotConfiguration] int NULL,
    [RobotSerialNumber] nvarchar(50) NULL, [MainboardSerial] nvarchar(50) NULL,
    [SoftwareVersionRelease] int NULL, [SoftwareVersionTest] int NULL, [MonitorSoftwareVersionRelease] int NULL, [MonitorSoftwareVersionTest] int NULL,
    [UISoftwareVersion] int NULL, [BLESoftwareVersion] int NULL)
INSERT INTO [ClientTestResult] ([ClientID], [TestID], [ResultDate], [Result], [ClientVersion], [StationName], [ConnectionType], [AmbientTemperature], [BatteryVoltage],
    [RobotType], [RobotModelID], [RobotBrandID], [RobotConfiguration], [RobotSerialNumber], [MainboardSerial], [SoftwareVersionRelease], [SoftwareVersionTest],
    [MonitorSoftwareVersionRelease], [MonitorSoftwareVersionTest], [UISoftwareVersion], [BLESoftwareVersion])
VALUES (1, 1, '2024-05-01 09:30:00.000', 4, '1.0.0.0', 'Bench 1', 1, 22, 25400, 1, 1, 1, 1, 'RS1751024068', 'MB0001', 512, 0, 0, 0, 0, 0)
CREATE TABLE [ClientTestResultDetails] (
    [ClientTestResultDetailID] int IDENTITY(1,1) NOT NULL,
    [ClientTestResultID] int NOT NULL,
    [TestCommandParamsID] int NOT NULL,
    [MeasuredResultJSON] nvarchar(max) NULL)
INSERT INTO [ClientTestResultDetails] ([ClientTestResultID], [TestCommandParamsID], [MeasuredResultJSON])
VALUES (1, 1, '{"IsBIT":false,"Command_name":"Read A2d","Measured_result":"25400","Result_name":"Battery voltage"}'),
       (1, 2, '{"IsBIT":false,"Command_name":"Read A2d","Measured_result":"850","Result_name":"Charge current"}')
GO

-- Table types: columns in the order the code fills its DataTables (TVP columns map by position).
CREATE TYPE [dbo].[TVP_Test] AS TABLE (
    [TestName] nvarchar(100), [RobotType] int, [RobotConfiguration] nvarchar(100), [RequiredLoops] int, [RequiredTime] time,
    [ButtonText] nvarchar(100), [ButtonImagePath] nvarchar(260), [TestMessage] nvarchar(1000), [TestImagePath] nvarchar(260),
    [IsTest] bit, [IsCalibration] bit, [IsBITTests] bit, [IsBITCalibration] bit, [IndicationID] int, [TestDescription] nvarchar(1000),
    [WhenToRun] nvarchar(100), [SoftwareReleaseID] int, [SoftwareTestID] int, [MainboardID] int, [APIVersionID] int)
GO
CREATE TYPE [dbo].[TVP_TestDevice] AS TABLE (
    [TestDeviceID] int, [DeviceType] int, [RobotType] int, [DeviceName] nvarchar(50), [DefaultCOM] nvarchar(50), [ConnectionTypeID] int)
GO
CREATE TYPE [dbo].[TVP_TestCommand] AS TABLE (
    [CommandID] int, [LoopID] int, [TestDeviceID] int, [CommandFunctionID] int, [CommandName] nvarchar(100), [APIMessageID] int,
    [APIMessageType] int, [SubAPIMessageType] int, [WaitForResult] bit, [CommandParameters] nvarchar(200), [UserMessage] nvarchar(1000),
    [ImagePath] nvarchar(260), [PassNextCommand] int, [FailNextCommand] nvarchar(200), [PassUserMessage] nvarchar(1000),
    [FailUserMessage] nvarchar(1000), [PassImagePath] nvarchar(260), [FailImagePath] nvarchar(260), [OkButtonText] nvarchar(20),
    [CancelButtonText] nvarchar(20), [InternalCommandID] int, [InternalTestID] int, [MaxCommunicationRetry] int, [CommandDelay] int,
    [IsCancelButtonStopTest] bit)
GO
CREATE TYPE [dbo].[TVP_TestCommandParams] AS TABLE (
    [CommandID] int, [ParamIndex] int, [ParamName] nvarchar(100), [MinExpectedValue] int NULL, [MaxExpectedValue] int NULL,
    [AnalizeFunction] int, [SamplingTime] int, [SamplingNumber] int, [SamplingDelay] int, [SamplingTimeout] int NULL,
    [RequiredValueMin] int NULL, [RequiredValueMax] int NULL, [ExpectedValues] nvarchar(200), [InputMask] nvarchar(100), [MaxRetry] int)
GO
CREATE TYPE [dbo].[TVP_ClientTestResult] AS TABLE (
    [TestID] int, [ResultDate] nvarchar(30), [Result] int, [ClientVersion] nvarchar(50), [StationName] nvarchar(100), [ConnectionType] int,
    [AmbientTemperature] int, [BatteryVoltage] int, [RobotType] int, [RobotModelID] int, [RobotBrandID] int, [RobotConfiguration] int,
    [RobotSerialNumber] nvarchar(50), [MainboardSerial] nvarchar(50), [SoftwareVersionRelease] int, [SoftwareVersionTest] int,
    [MonitorSoftwareVersionRelease] int, [MonitorSoftwareVersionTest] int, [UISoftwareVersion] int, [BLESoftwareVersion] int)
GO
CREATE TYPE [dbo].[TVP_ClientTestResultDetails] AS TABLE ([TestCommandParamsID] int, [MeasuredResultJSON] nvarchar(max))
GO

CREATE PROCEDURE [dbo].[usp_BuildTest]
    @ClientID int,
    @ProjectID int,
    @TVP_Test TVP_Test READONLY,
    @TVP_TestDevice TVP_TestDevice READONLY,
    @TVP_TestCommand TVP_TestCommand READONLY,
    @TVP_TestCommandParams TVP_TestCommandParams READONLY,
    @TestID int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    BEGIN TRANSACTION;
    INSERT INTO [Test] ([TestName], [RobotType], [RobotConfiguration], [RequiredLoops], [RequiredTime], [ButtonText], [ButtonImagePath], [TestMessage],
        [TestImagePath], [IsTest], [IsCalibration], [IsBITTests], [IsBITCalibration], [IndicationID], [TestDescription], [WhenToRun],
        [SoftwareReleaseID], [SoftwareTestID], [MainboardID], [APIVersionID])
    SELECT [TestName], [RobotType], [RobotConfiguration], [RequiredLoops], [RequiredTime], [ButtonText], [ButtonImagePath], [TestMessage],
        [TestImagePath], [IsTest], [IsCalibration], [IsBITTests], [IsBITCalibration], [IndicationID], [TestDescription], [WhenToRun],
        [SoftwareReleaseID], [SoftwareTestID], [MainboardID], [APIVersionID]
    FROM @TVP_Test;
    SET @TestID = SCOPE_IDENTITY();
    INSERT INTO [TestDevice] ([TestDeviceID], [TestID], [DeviceType], [RobotType], [DeviceName], [DefaultCOM], [ConnectionTypeID])
    SELECT [TestDeviceID], @TestID, [DeviceType], [RobotType], [DeviceName], [DefaultCOM], [ConnectionTypeID] FROM @TVP_TestDevice;
    INSERT INTO [TestCommand] ([TestID], [CommandID], [LoopID], [TestDeviceID], [CommandFunctionID], [CommandName], [APIMessageID], [APIMessageType],
        [SubAPIMessageType], [WaitForResult], [CommandParameters], [UserMessage], [ImagePath], [PassNextCommand], [FailNextCommand], [PassUserMessage],
        [FailUserMessage], [PassImagePath], [FailImagePath], [OkButtonText], [CancelButtonText], [InternalCommandID], [InternalTestID],
        [MaxCommunicationRetry], [CommandDelay], [IsCancelButtonStopTest])
    SELECT @TestID, [CommandID], ISNULL([LoopID], 0), [TestDeviceID], [CommandFunctionID], [CommandName], [APIMessageID], [APIMessageType],
        [SubAPIMessageType], [WaitForResult], [CommandParameters], [UserMessage], [ImagePath], [PassNextCommand], [FailNextCommand], [PassUserMessage],
        [FailUserMessage], [PassImagePath], [FailImagePath], [OkButtonText], [CancelButtonText], [InternalCommandID], [InternalTestID],
        [MaxCommunicationRetry], [CommandDelay], [IsCancelButtonStopTest]
    FROM @TVP_TestCommand;
    INSERT INTO [TestCommandParams] ([TestID], [CommandID], [ParamIndex], [ParamName], [MinExpectedValue], [MaxExpectedValue], [AnalizeFunction],
        [SamplingTime], [SamplingNumber], [SamplingDelay], [SamplingTimeout], [RequiredValueMin], [RequiredValueMax], [ExpectedValues], [InputMask], [MaxRetry])
    SELECT @TestID, [CommandID], [ParamIndex], [ParamName], [MinExpectedValue], [MaxExpectedValue], [AnalizeFunction],
        [SamplingTime], [SamplingNumber], [SamplingDelay], [SamplingTimeout], [RequiredValueMin], [RequiredValueMax], [ExpectedValues], [InputMask], [MaxRetry]
    FROM @TVP_TestCommandParams;
    INSERT INTO [ClientTest] ([ClientID], [ProjectID], [TestID]) VALUES (@ClientID, @ProjectID, @TestID);
    COMMIT TRANSACTION;
END
GO

CREATE PROCEDURE [dbo].[usp_InsertClientTestResult]
    @ClientID int,
    @TVP_ClientTestResult TVP_ClientTestResult READONLY,
    @TVP_ClientTestResultDetails TVP_ClientTestResultDetails READONLY,
    @ClientTestResultID int OUTPUT,
    @ClientTestResultDetailID int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @FirstID int = ISNULL(IDENT_CURRENT('ClientTestResult'), 0);
    BEGIN TRANSACTION;
    INSERT INTO [ClientTestResult] ([ClientID], [TestID], [ResultDate], [Result], [ClientVersion], [StationName], [ConnectionType], [AmbientTemperature],
        [BatteryVoltage], [RobotType], [RobotModelID], [RobotBrandID], [RobotConfiguration], [RobotSerialNumber], [MainboardSerial],
        [SoftwareVersionRelease], [SoftwareVersionTest], [MonitorSoftwareVersionRelease], [MonitorSoftwareVersionTest], [UISoftwareVersion], [BLESoftwareVersion])
    SELECT @ClientID, [TestID], [ResultDate], [Result], [ClientVersion], [StationName], [ConnectionType], [AmbientTemperature],
        [BatteryVoltage], [RobotType], [RobotModelID], [RobotBrandID], [RobotConfiguration], [RobotSerialNumber], [MainboardSerial],
        [SoftwareVersionRelease], [SoftwareVersionTest], [MonitorSoftwareVersionRelease], [MonitorSoftwareVersionTest], [UISoftwareVersion], [BLESoftwareVersion]
    FROM @TVP_ClientTestResult;
    SET @ClientTestResultID = SCOPE_IDENTITY();
    -- Each detail belongs to the new result of the test its TestCommandParamsID is part of.
    INSERT INTO [ClientTestResultDetails] ([ClientTestResultID], [TestCommandParamsID], [MeasuredResultJSON])
    SELECT ISNULL((SELECT MAX(r.[ClientTestResultID]) FROM [ClientTestResult] r INNER JOIN [TestCommandParams] p ON p.[TestID] = r.[TestID]
                   WHERE p.[TestCommandParamsID] = d.[TestCommandParamsID] AND r.[ClientTestResultID] > @FirstID), @ClientTestResultID),
           d.[TestCommandParamsID], d.[MeasuredResultJSON]
    FROM @TVP_ClientTestResultDetails d;
    SET @ClientTestResultDetailID = SCOPE_IDENTITY();
    COMMIT TRANSACTION;
END
GO

CREATE PROCEDURE [dbo].[usp_GetTestResults]
    @TestID int,
    @RobotType int,
    @ClientID int,
    @ClientTestResultID int = NULL
AS
BEGIN
    SET NOCOUNT ON;
    SELECT * FROM [ClientTestResult]
    WHERE [TestID] = @TestID AND [RobotType] = @RobotType AND [ClientID] = @ClientID
      AND (@ClientTestResultID IS NULL OR [ClientTestResultID] = @ClientTestResultID)
    ORDER BY [ClientTestResultID];
    SELECT d.* FROM [ClientTestResultDetails] d INNER JOIN [ClientTestResult] r ON r.[ClientTestResultID] = d.[ClientTestResultID]
    WHERE r.[TestID] = @TestID AND r.[RobotType] = @RobotType AND r.[ClientID] = @ClientID
      AND (@ClientTestResultID IS NULL OR r.[ClientTestResultID] = @ClientTestResultID)
    ORDER BY d.[ClientTestResultDetailID];
    SELECT * FROM [TestCommandParams] WHERE [TestID] = @TestID ORDER BY [TestCommandParamsID];
    SELECT * FROM [TestCommand] WHERE [TestID] = @TestID ORDER BY [CommandID], [LoopID];
    SELECT * FROM [Test] WHERE [TestID] = @TestID;
END
GO

CREATE PROCEDURE [dbo].[usp_DeleteTest]
    @TestID int
AS
BEGIN
    SET NOCOUNT ON;
    BEGIN TRANSACTION;
    DELETE FROM [ClientTestResultDetails] WHERE [ClientTestResultID] IN (SELECT [ClientTestResultID] FROM [ClientTestResult] WHERE [TestID] = @TestID);
    DELETE FROM [ClientTestResult] WHERE [TestID] = @TestID;
    DELETE FROM [TestCommandParams] WHERE [TestID] = @TestID;
    DELETE FROM [TestCommand] WHERE [TestID] = @TestID;
    DELETE FROM [TestDevice] WHERE [TestID] = @TestID;
    DELETE FROM [ClientTest] WHERE [TestID] = @TestID;
    DELETE FROM [Test] WHERE [TestID] = @TestID;
    COMMIT TRANSACTION;
END
GO

CREATE PROCEDURE [dbo].[usp_DuplicateTest]
    @TestID int,
    @NewTestID int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    BEGIN TRANSACTION;
    INSERT INTO [Test] ([TestName], [RobotType], [RobotConfiguration], [RequiredLoops], [RequiredTime], [ButtonText], [ButtonImagePath], [TestMessage],
        [TestImagePath], [IsTest], [IsCalibration], [IsBITTests], [IsBITCalibration], [IndicationID], [TestDescription], [WhenToRun],
        [SoftwareReleaseID], [SoftwareTestID], [MainboardID], [APIVersionID])
    SELECT [TestName] + N' (copy)', [RobotType], [RobotConfiguration], [RequiredLoops], [RequiredTime], [ButtonText], [ButtonImagePath], [TestMessage],
        [TestImagePath], [IsTest], [IsCalibration], [IsBITTests], [IsBITCalibration], [IndicationID], [TestDescription], [WhenToRun],
        [SoftwareReleaseID], [SoftwareTestID], [MainboardID], [APIVersionID]
    FROM [Test] WHERE [TestID] = @TestID;
    SET @NewTestID = SCOPE_IDENTITY();
    INSERT INTO [TestDevice] ([TestDeviceID], [TestID], [DeviceType], [RobotType], [DeviceName], [DefaultCOM], [ConnectionTypeID])
    SELECT [TestDeviceID], @NewTestID, [DeviceType], [RobotType], [DeviceName], [DefaultCOM], [ConnectionTypeID] FROM [TestDevice] WHERE [TestID] = @TestID;
    INSERT INTO [TestCommand] ([TestID], [CommandID], [LoopID], [TestDeviceID], [CommandFunctionID], [CommandName], [APIMessageID], [APIMessageType],
        [SubAPIMessageType], [WaitForResult], [CommandParameters], [UserMessage], [ImagePath], [PassNextCommand], [FailNextCommand], [PassUserMessage],
        [FailUserMessage], [PassImagePath], [FailImagePath], [OkButtonText], [CancelButtonText], [InternalCommandID], [InternalTestID],
        [MaxCommunicationRetry], [CommandDelay], [IsCancelButtonStopTest])
    SELECT @NewTestID, [CommandID], [LoopID], [TestDeviceID], [CommandFunctionID], [CommandName], [APIMessageID], [APIMessageType],
        [SubAPIMessageType], [WaitForResult], [CommandParameters], [UserMessage], [ImagePath], [PassNextCommand], [FailNextCommand], [PassUserMessage],
        [FailUserMessage], [PassImagePath], [FailImagePath], [OkButtonText], [CancelButtonText], [InternalCommandID], [InternalTestID],
        [MaxCommunicationRetry], [CommandDelay], [IsCancelButtonStopTest]
    FROM [TestCommand] WHERE [TestID] = @TestID;
    INSERT INTO [TestCommandParams] ([TestID], [CommandID], [ParamIndex], [ParamName], [MinExpectedValue], [MaxExpectedValue], [AnalizeFunction],
        [SamplingTime], [SamplingNumber], [SamplingDelay], [SamplingTimeout], [RequiredValueMin], [RequiredValueMax], [ExpectedValues], [InputMask], [MaxRetry])
    SELECT @NewTestID, [CommandID], [ParamIndex], [ParamName], [MinExpectedValue], [MaxExpectedValue], [AnalizeFunction],
        [SamplingTime], [SamplingNumber], [SamplingDelay], [SamplingTimeout], [RequiredValueMin], [RequiredValueMax], [ExpectedValues], [InputMask], [MaxRetry]
    FROM [TestCommandParams] WHERE [TestID] = @TestID;
    INSERT INTO [ClientTest] ([ClientID], [ProjectID], [TestID]) SELECT [ClientID], [ProjectID], @NewTestID FROM [ClientTest] WHERE [TestID] = @TestID;
    COMMIT TRANSACTION;
END
GO
