-- A small sample dictionary: loops, their instruments (components) with a complement specification table,
-- a manufacturer lookup with a dependent model lookup, a loop view lookup, and the data tables they describe.
INSERT INTO Attributes VALUES
 (101, 'LOOP_ID', 'I', NULL, NULL, 'Loop id', NULL, NULL),
 (102, 'LOOP_NAME', 'S40', NULL, NULL, 'Loop name', NULL, NULL),
 (201, 'CMPNT_ID', 'I', NULL, NULL, 'Component id', NULL, NULL),
 (202, 'CMPNT_NAME', 'S50', NULL, NULL, 'Tag number', NULL, NULL),
 (203, 'CMPNT_LOOP_ID', 'I', NULL, NULL, 'Loop of the component', NULL, NULL),
 (204, 'CMPNT_FUNC_TYPE', 'C10', 'FT', NULL, 'Function type', NULL, NULL),
 (205, 'CMPNT_MFR_ID', 'L20', NULL, NULL, 'Manufacturer', NULL, NULL),
 (206, 'CMPNT_MODEL_ID', 'L21', NULL, NULL, 'Model', 205, NULL),
 (207, 'CMPNT_RANGE_MAX', 'D', '100', 208, 'Upper range value', NULL, 7),
 (208, 'CMPNT_RANGE_UOM', 'S16', NULL, NULL, 'Range unit', NULL, NULL),
 (209, 'CMPNT_LOOP_REF', 'L22', NULL, NULL, 'Loop reference', NULL, NULL),
 (301, 'SPEC_CMPNT_ID', 'I', NULL, NULL, 'Specified component', NULL, NULL),
 (302, 'SPEC_MATERIAL', 'S40', '  ', NULL, 'Wetted material', NULL, NULL),
 (2001, 'MFR_ID', 'L20', NULL, NULL, 'Manufacturer id', NULL, NULL),
 (2002, 'MFR_NAME', 'S40', NULL, NULL, 'Manufacturer name', NULL, NULL),
 (2101, 'MODEL_ID', 'L21', NULL, NULL, 'Model id', 2001, NULL),
 (2102, 'MODEL_NAME', 'S40', NULL, NULL, 'Model name', NULL, NULL),
 (2201, 'LOOP_V_ID', 'L22', NULL, NULL, 'Loop view id', NULL, NULL),
 (2202, 'LOOP_V_NAME', 'S40', NULL, NULL, 'Loop view name', NULL, NULL);

INSERT INTO Entities VALUES
 (11, 'LOOP', 'Instrument loops', 102, '101', 'T'),
 (12, 'COMPONENT', 'Instruments', 202, '201', 'T'),
 (13, 'COMPONENT_SPEC', 'Instrument specifications', NULL, '301', 'T'),
 (20, 'MANUFACTURER', 'Manufacturers', 2002, '2001', 'F'),
 (21, 'MODEL', 'Manufacturer models', 2102, '2101', 'F'),
 (22, 'LOOP_V', 'Loops as a view', 2202, '2201', 'F');

INSERT INTO Item VALUES
 (1, 'Loop', 'Instrument loop', 11, 'T', 'LP'),
 (2, 'Component', 'Instrument', 12, 'T', 'CMP'),
 (3, 'Component Spec', 'Instrument specification', 13, 'T', 'SPC'),
 (4, 'Manufacturer', 'Manufacturer list', 20, 'F', 'MFR');

INSERT INTO UniqueAtts VALUES
 (1, 11, 101, 1, 'LOOP_ID', 'Loop Id', 'F'),
 (2, 11, 102, 1, 'LOOP_NAME', 'Loop Name', 'T'),
 (3, 12, 201, 1, 'CMPNT_ID', 'Component Id', 'F'),
 (4, 12, 202, 1, 'CMPNT_NAME', 'Tag Number', 'T'),
 (5, 12, 203, 2, 'CMPNT_LOOP_ID', 'Loop Id', 'F'),
 (6, 12, 204, 1, 'CMPNT_FUNC_TYPE', 'Function Type', 'T'),
 (7, 12, 205, 2, 'CMPNT_MFR_ID', 'Manufacturer', 'T'),
 (8, 12, 206, 2, 'CMPNT_MODEL_ID', 'Model', 'T'),
 (9, 12, 207, 2, 'CMPNT_RANGE_MAX', 'Range Max', 'T'),
 (10, 12, 208, 2, 'CMPNT_RANGE_UOM', 'Range Unit', 'T'),
 (11, 12, 209, 2, 'CMPNT_LOOP_REF', 'Loop Reference', 'T'),
 (12, 13, 301, 1, 'SPEC_CMPNT_ID', 'Component Id', 'F'),
 (13, 13, 302, 2, 'SPEC_MATERIAL', 'Material', 'T'),
 (14, 20, 2001, 1, 'MFR_ID', 'Manufacturer Id', 'F'),
 (15, 20, 2002, 1, 'MFR_NAME', 'Manufacturer Name', 'T'),
 (16, 21, 2101, 1, 'MODEL_ID', 'Model Id', 'F'),
 (17, 21, 2102, 1, 'MODEL_NAME', 'Model Name', 'T'),
 (18, 22, 2201, 1, 'LOOP_V_ID', 'Loop Id', 'F'),
 (19, 22, 2202, 1, 'LOOP_V_NAME', 'Loop Name', 'T');

INSERT INTO Correlatts VALUES (1, '101'), (2, '203'), (3, '201'), (4, '301'), (5, '2201');

INSERT INTO Relationships VALUES
 (1, 11, 12, 1, 2, 'N'),
 (2, 12, 13, 3, 4, 'Y'),
 (3, 11, 22, 1, 5, 'Y');

INSERT INTO FilteredRelationship VALUES (1, 204, 1, 2, '''FT''');

INSERT INTO SourceDestObjectRels VALUES
 (1, 1, 2, '1', NULL, 'LOOP_COMPONENTS', 'Loop Components'),
 (2, 1, 2, '-1', NULL, 'LOOP_FLOW_TRANSMITTERS', 'Loop Flow Transmitters'),
 (3, 2, 3, '2', 'COMPLEMENT', 'COMPONENT_SPEC', 'Component Specification');

INSERT INTO ItemAttributions VALUES
 (1, 1, 1, '0', 'LOOP_ID', 'Loop Id', 0),
 (2, 1, 2, '0', 'LOOP_NAME', 'Loop Name', 0),
 (3, 2, 3, '0', 'CMPNT_ID', 'Component Id', 0),
 (4, 2, 4, '0', 'CMPNT_NAME', 'Tag Number', 0),
 (5, 2, 5, '0', 'CMPNT_LOOP_ID', 'Loop Id', 0),
 (6, 2, 6, '0', 'CMPNT_FUNC_TYPE', 'Function Type', 0),
 (7, 2, 7, '0', 'CMPNT_MFR_ID', 'Manufacturer', 0),
 (8, 2, 8, '0', 'CMPNT_MODEL_ID', 'Model', 0),
 (9, 2, 9, '0', 'CMPNT_RANGE_MAX', 'Range Max', 0),
 (10, 2, 10, '0', 'CMPNT_RANGE_UOM', 'Range Unit', 0),
 (11, 2, 11, '0', 'CMPNT_LOOP_REF', 'Loop Reference', 0),
 (12, 2, 2, '1', 'LOOP.LOOP_NAME', 'Loop Name', 1),
 (13, 3, 12, '0', 'SPEC_CMPNT_ID', 'Component Id', 0),
 (14, 3, 13, '0', 'SPEC_MATERIAL', 'Material', 0),
 (15, 4, 14, '0', 'MFR_ID', 'Manufacturer Id', 0),
 (16, 4, 15, '0', 'MFR_NAME', 'Manufacturer Name', 0);

INSERT INTO LookupTables VALUES (20, 20, 'SPIREF'), (21, 21, 'SPIREF'), (22, 22, 'SPIVIEW');

INSERT INTO Enumerations VALUES (10, 'Function Type', 0), (11, 'Signal Type', 10), (55, 'Category', 0);

INSERT INTO CodeLists VALUES
 (10, 'FT', 'Flow Transmitter', 'FT', 1, 0),
 (10, 'PT', 'Pressure Transmitter', 'PT', 2, 0),
 (10, 'TT', 'Temperature Transmitter', 'TT', 3, 0),
 (11, '1', '4-20 mA', 'AI', 1, 1),
 (11, '2', 'HART', 'HART', 2, 1),
 (55, '1', 'General', 'GEN', 1, 0),
 (55, '2', 'Engineering', 'ENG', 2, 0);

INSERT INTO QueryDefinitions VALUES (7, 1, 'SELECT C_1.CMPNT_NAME FROM COMPONENT C_1 WHERE C_1.CMPNT_LOOP_ID = ?');

-- The data tables that the dictionary describes.
CREATE TABLE LOOP (LOOP_ID int PRIMARY KEY, LOOP_NAME varchar(40));
CREATE TABLE COMPONENT (CMPNT_ID int PRIMARY KEY, CMPNT_NAME varchar(50), CMPNT_LOOP_ID int, CMPNT_FUNC_TYPE varchar(64),
    CMPNT_MFR_ID int, CMPNT_MODEL_ID int, CMPNT_RANGE_MAX numeric, CMPNT_RANGE_UOM varchar(16), CMPNT_LOOP_REF int);
CREATE TABLE COMPONENT_SPEC (SPEC_CMPNT_ID int PRIMARY KEY, SPEC_MATERIAL varchar(40));
CREATE TABLE MANUFACTURER (MFR_ID int PRIMARY KEY, MFR_NAME varchar(40));
CREATE TABLE MODEL (MODEL_ID int PRIMARY KEY, MODEL_NAME varchar(40), MFR_ID int);
CREATE VIEW LOOP_V AS SELECT LOOP_ID AS LOOP_V_ID, LOOP_NAME AS LOOP_V_NAME FROM LOOP;

INSERT INTO LOOP VALUES (1, '101-F-001'), (2, '102-P-001');
INSERT INTO COMPONENT VALUES
 (1, '101-FT-001', 1, 'FT', 1, 1, 250, 'm3/h', 1),
 (2, '101-PT-002', 1, 'PT', 2, 3, 16, 'bar', 1),
 (3, '102-FT-003', 2, 'FT', 1, 2, 100, 'm3/h', 2);
INSERT INTO COMPONENT_SPEC VALUES (1, '316L'), (3, 'Hastelloy C');
INSERT INTO MANUFACTURER VALUES (0, ''), (1, 'Emerson'), (2, 'Yokogawa');
INSERT INTO MODEL VALUES (1, 'Rosemount 3051', 1), (2, 'Rosemount 8800', 1), (3, 'EJA110E', 2);
