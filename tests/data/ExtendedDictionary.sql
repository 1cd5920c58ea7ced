-- Added to the sample dictionary for the rarer shapes: a flow transmitter item on the component table, reached
-- directly (path 0) and through a self join of the component table (components of the same loop), plain,
-- filtered and twice over, and through a self join on two columns (same loop and function type); a unit lookup keyed
-- by text; and rows that point at nothing: a complement and an attribution of no item, a lookup with no key attribute.
INSERT INTO Attributes VALUES
 (210, 'CMPNT_FLOW_UOM', 'L23', NULL, NULL, 'Flow unit', NULL, NULL),
 (2301, 'UOM_CODE', 'S16', NULL, NULL, 'Unit code', NULL, NULL),
 (2302, 'UOM_NAME', 'S40', NULL, NULL, 'Unit name', NULL, NULL);

INSERT INTO Entities VALUES (23, 'UOM', 'Units of measure', 2302, '2301', 'F');
INSERT INTO LookupTables VALUES (23, 23, 'SPIREF');
INSERT INTO UniqueAtts VALUES (20, 12, 210, 2, 'CMPNT_FLOW_UOM', 'Flow Unit', 'T');

INSERT INTO Item VALUES (5, 'Flow Transmitter', 'Flow transmitter of a loop', 12, 'F', 'FT');

INSERT INTO Relationships VALUES (4, 12, 12, 2, 2, 'N');
INSERT INTO FilteredRelationship VALUES (2, 204, 4, 5, '''FT''');

INSERT INTO SourceDestObjectRels VALUES
 (4, 2, 5, '0', NULL, 'COMPONENT_AS_FLOW_TRANSMITTER', 'As flow transmitter'),
 (5, 2, 5, '4', NULL, 'SAME_LOOP_COMPONENTS', 'Components of the same loop'),
 (6, 2, 5, '-2', NULL, 'SAME_LOOP_FLOW_TRANSMITTERS', 'Flow transmitters of the same loop'),
 (7, 5, 1, '4_4_1', NULL, 'LOOP_OF_SAME_LOOP_COMPONENTS', 'Loop of the components of the same loop'),
 (8, 2, 2, '4', NULL, 'LOOP_NEIGHBOURS', 'Components of the same loop');

INSERT INTO ItemAttributions VALUES
 (17, 5, 4, '4', 'CMPNT_NAME', 'Same loop tag number', 0),
 (18, 5, 4, '-2', 'CMPNT_NAME', 'Same loop flow transmitter', 0),
 (19, 5, 20, '0', 'CMPNT_FLOW_UOM', 'Flow Unit', 0);

INSERT INTO Correlatts VALUES (6, '203,204');
INSERT INTO Relationships VALUES (5, 12, 12, 6, 6, 'N');
INSERT INTO FilteredRelationship VALUES (3, 205, 5, 5, '1');
INSERT INTO SourceDestObjectRels VALUES
 (9, 2, 5, '5', NULL, 'SAME_LOOP_AND_TYPE', 'Components of the same loop and type'),
 (10, 2, 5, '-3', NULL, 'SAME_LOOP_AND_TYPE_OF_EMERSON', 'Components of the same loop and type as an Emerson one'),
 (11, 5, 99, '0', 'COMPLEMENT', 'NO_ITEM', 'Complement of no item');
INSERT INTO ItemAttributions VALUES
 (20, 5, 4, '5', 'CMPNT_NAME', 'Same loop and type tag number', 0),
 (21, 5, 4, '-3', 'CMPNT_NAME', 'Same loop and type tag number of an Emerson one', 0),
 (22, 99, 4, '0', 'CMPNT_NAME', 'Tag number of no item', 0);

INSERT INTO Entities VALUES (24, 'UOM_CLASS', 'Unit classes', NULL, '2401', 'F');
INSERT INTO LookupTables VALUES (24, 24, 'SPIREF');
