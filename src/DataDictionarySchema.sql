-- The dictionary database: the tables that MelradexDataDictionary loads, and the stored query definitions.
CREATE TABLE Attributes (
    Attribute_Number int PRIMARY KEY,
    Attribute_Name varchar(128),
    Attribute_DataType varchar(16),
    Attribute_DefValue varchar(255),
    Attribute_Uom int,
    Attribute_Description varchar(255),
    DependsOnId int,
    Attribute_UomId int
);

CREATE TABLE Entities (
    Entity_Number int PRIMARY KEY,
    Entity_Name varchar(128),
    Entity_Description varchar(255),
    Entity_Iden_Atts int,
    PrimaryKey varchar(255),
    Display varchar(16)
);

CREATE TABLE Item (
    Id int PRIMARY KEY,
    Name varchar(128),
    Description varchar(255),
    SourceTable int,
    Display varchar(16),
    Marker varchar(64)
);

CREATE TABLE UniqueAtts (
    Id int PRIMARY KEY,
    Entity_Number int,
    Attribute_Number int,
    Category int,
    Unique_Name varchar(128),
    Display_Name varchar(255),
    Display varchar(16)
);

CREATE TABLE Correlatts (
    Correlatt_Number int PRIMARY KEY,
    Attributes varchar(255)
);

CREATE TABLE Relationships (
    Rel_Number int PRIMARY KEY,
    Source_Entity int,
    Dest_Entity int,
    Source_Coratt int,
    Dest_Coratt int,
    One_To_One varchar(1)
);

CREATE TABLE FilteredRelationship (
    Id int PRIMARY KEY,
    AttributeId int,
    RelationshipId int,
    ItemId int,
    AttributeValue varchar(255)
);

CREATE TABLE SourceDestObjectRels (
    Id int PRIMARY KEY,
    ParentItemId int,
    ChildItemId int,
    Path varchar(255),
    Rel_Type varchar(64),
    Name varchar(128),
    DisplayName varchar(255)
);

CREATE TABLE ItemAttributions (
    Id int PRIMARY KEY,
    ItemId int,
    AttributionId int,
    Path varchar(255),
    Name varchar(255),
    DisplayName varchar(255),
    ReadOnlyMask int
);

CREATE TABLE LookupTables (
    Id int PRIMARY KEY,
    Entity_Number int,
    AppSchema varchar(64)
);

CREATE TABLE Enumerations (
    Id int PRIMARY KEY,
    Name varchar(128),
    DependsOnId int
);

CREATE TABLE CodeLists (
    CodeList_Number int,
    CodeList_Index varchar(64),
    CodeList_Text varchar(255),
    CodeList_Short_Text varchar(64),
    CodeList_Sort_Value int,
    CodeList_Constraint int,
    PRIMARY KEY (CodeList_Number, CodeList_Index)
);

CREATE TABLE QueryDefinitions (
    QueryId bigint,
    DefinitionType int,
    PreviewSql text,
    PRIMARY KEY (QueryId, DefinitionType)
);
