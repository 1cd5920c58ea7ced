/*
 * Exposes data dictionary lookups as named service methods. Each method takes a ServiceEventArgs
 * holding positional arguments, converts each slot with Convert or an as cast, and hands them to
 * one static data coordinator. Where the coordinator method takes ref arrays or recordsets, the
 * values are read from args, passed by reference and then written back into the same slots, so the
 * caller receives whatever the coordinator fills or replaces; the int status is returned. Other
 * calls return the coordinator's result unchanged. Because the coordinator is static, any state it
 * holds, such as an open connection, is shared by every call and every caller of this class.
 */
using System;
using System.Linq;
using Melradex.Services;
using Recordset = ADODB.Recordset;
using Melradex.DataModel.DataDictionary.DataCoordinator;
using Melradex.Shared.DataConnection;

namespace Melradex.DataModel.DataDictionary
{
    public class DataDictionaryServiceFacade : ServiceFacadeBase
    {
        /// <summary>
        /// Created once, when the class is first used. It is static and never reassigned here, so
        /// it is the single instance behind every method below, and all callers reach the same
        /// coordinator object.
        /// </summary>
        private static ISPIDataCoordinator _dataCoordinator = new MelradexDataCoordinator();

        /// <summary>
        /// Expects args in the order server, database, user, password, connection type. The
        /// coordinator takes the type first, then user and password, then server and database, so
        /// the locals are reordered at the call and six trailing parameters are passed as empty
        /// strings.
        /// </summary>
        [ServiceFacadeMethod("OpenConnection")]
        static public object OpenConnection(ServiceEventArgs args)
        {
            //'Arguments: ServerName, Database, User, Password, DBType
            string ServerName;
            string Database;
            string User;
            string Password;
            string ConnectionType;

            // Convert.ToString turns a null slot into an empty string instead of failing, so a
            // missing server, user or password reaches the coordinator as empty text.
            ServerName = Convert.ToString(args[0]);
            Database = Convert.ToString(args[1]);
            User = Convert.ToString(args[2]);
            Password = Convert.ToString(args[3]);
            ConnectionType = Convert.ToString(args[4]);

            return _dataCoordinator.OpenConnection(ConnectionType, User, Password, ServerName, Database, "", "", "", "", "", "");
        }

        /// <summary>
        /// args is not read. The call goes to the shared coordinator, the same object
        /// OpenConnection used, so it affects every caller of this class.
        /// </summary>
        [ServiceFacadeMethod("CloseConnection")]
        static public object CloseConnection(ServiceEventArgs args)
        {
            return _dataCoordinator.CloseConnection();
        }

        /// <summary>
        /// Reading attribute information by attribute`s qualified name
        /// </summary>
        [ServiceFacadeMethod("GetAttrData")]
        static public object GetAttrData(ServiceEventArgs args)
        {
            string Path;
            // The qualified name is forwarded as given, with no trimming or validation at this
            // level.
            Path = Convert.ToString(args[0]);

            return _dataCoordinator.GetAttrData(Path);
        }

        /// <summary>
        /// Reading attribute information by attribute`s ID
        /// </summary>
        [ServiceFacadeMethod("GetAttrDataByID")]
        static public object GetAttrDataByID(ServiceEventArgs args)
        {
            int Item_Attr_Coratt;
            string Att_Return_Default;
            bool Language;

            // Convert.ToInt32 gives 0 for a null slot and throws FormatException for text that is
            // not a number, so a bad id fails here before the coordinator is reached.
            Item_Attr_Coratt = Convert.ToInt32(args[0]);
            Att_Return_Default = Convert.ToString(args[1]);
            // When given a string, Convert.ToBoolean accepts only true or false, in any case;
            // other text such as 1 or yes throws FormatException. A null slot gives false, and a
            // boxed number gives true for any non-zero value.
            Language = Convert.ToBoolean(args[2]);

            return _dataCoordinator.GetAttrDataByID(Item_Attr_Coratt, Att_Return_Default, Language);
        }

        /// <summary>
        //Reading attribute information by 
        //  - item name
        //  - attribution path
        /// </summary>
        [ServiceFacadeMethod("GetAttrDataByName")]
        static public object GetAttrDataByName(ServiceEventArgs args)
        {
            string Item_Name;
            string Att_Path;
            string Att_Return_Default;
            bool Language;

            // The four slots are read in a fixed order: item name, attribution path, default text,
            // language flag. A caller that swaps the first two gets no error here, only a
            // different lookup.
            Item_Name = Convert.ToString(args[0]);
            Att_Path = Convert.ToString(args[1]);
            Att_Return_Default = Convert.ToString(args[2]);
            Language = Convert.ToBoolean(args[3]);

            return _dataCoordinator.GetAttrDataByName(Item_Name, Att_Path, Att_Return_Default, Language);
        }

        /// <summary>
        ///reading attribute type 
        /// </summary>
        [ServiceFacadeMethod("GetAttrDataType")]
        static public object GetAttrDataType(ServiceEventArgs args)
        {
            string AttributeName;

            // A single string slot; a null slot becomes an empty attribute name.
            AttributeName = Convert.ToString(args[0]);

            return _dataCoordinator.GetAttrDataType(AttributeName);
        }

        /// <summary>
        //Reading enumeration values of the attribute by 
        //  - ID in unique array
        //- in RecordSet
        /// </summary>
        [ServiceFacadeMethod("GetAttrEnumByIDAsRS")]
        static public object GetAttrEnumByIDAsRS(ServiceEventArgs args)
        {
            int Attribute_Ptr;
            Recordset Enumerations;

            Attribute_Ptr = Convert.ToInt32(args[0]);
            // The as cast gives null when slot 1 holds anything other than an ADODB Recordset, so
            // the coordinator then receives a null reference to fill.
            Enumerations = args[1] as Recordset;

            // Passed by ref so the coordinator may fill the recordset or assign a new one; the
            // returned int is a status, not the data.
            int InvokeResult = _dataCoordinator.GetAttrEnumByIDAsRS(Attribute_Ptr, ref Enumerations);

            // args is the only channel back to the caller. Without this write-back, a recordset
            // the coordinator assigns would be lost and the caller would still see its original
            // slot.
            args[1] = Enumerations;
            return InvokeResult;
        }

        /// <summary>
        /// Reading enumeration values of the attribute by ID in unique array
        /// </summary>
        [ServiceFacadeMethod("GetAttrEnumByIDEX")]
        static public object GetAttrEnumByIDEX(ServiceEventArgs args)
        {
            int AttributeId;
            int[] IdList;
            string[] IndexList;
            string[] TextList;
            string[] DependList;
            string[] DependIndexList;


            AttributeId = Convert.ToInt32(args[0]);
            // Five parallel output arrays sit in slots 1 to 5. Each is cast with as, so an array
            // of another element type, for example object[] where int[] is expected, arrives as
            // null rather than throwing.
            IdList = args[1] as int[];
            IndexList = args[2] as string[];
            TextList = args[3] as string[];
            DependList = args[4] as string[];
            DependIndexList = args[5] as string[];

            int InvokeResult = _dataCoordinator.GetAttrEnumByIDEX(AttributeId, ref IdList, ref IndexList, ref TextList, ref DependList, ref DependIndexList);

            // All five arrays are written back to the slots they were read from, keeping the
            // caller's index-for-index pairing of id, index, text and dependency values.
            args[1] = IdList;
            args[2] = IndexList;
            args[3] = TextList;
            args[4] = DependList;
            args[5] = DependIndexList;
            return InvokeResult;
        }

        ///<summary>
        //Reading enumeration values of the attribute by   
        //   - enumeration index
        //- attribute name
        /// </summary>
        [ServiceFacadeMethod("GetAttrEnumDataByEnumIndex")]
        static public object GetAttrEnumDataByEnumIndex(ServiceEventArgs args)
        {
            int Enumerator;
            string Attribute_Name;
            string Att_Return_Default;

            // Slot 0 is the enumeration index as an int, slot 1 the attribute name and slot 2 the
            // default text.
            Enumerator = Convert.ToInt32(args[0]);
            Attribute_Name = Convert.ToString(args[1]);
            Att_Return_Default = Convert.ToString(args[2]);

            return _dataCoordinator.GetAttrEnumDataByEnumIndex(Enumerator, Attribute_Name, Att_Return_Default);
        }

        /// <summary>
        //Reading enumeration values of the attribute by   
        //   - enumeration display name
        //- attribute name
        /// </summary>
        [ServiceFacadeMethod("GetAttrEnumDataByEnumText")]
        static public object GetAttrEnumDataByEnumText(ServiceEventArgs args)
        {
            int Enumerator;
            string Attribute_Name;
            string Att_Return_Default;

            // Slot 0 goes through Convert.ToInt32 here too, so it must hold something convertible
            // to a number; non-numeric text throws FormatException before the coordinator is
            // called.
            Enumerator = Convert.ToInt32(args[0]);
            Attribute_Name = Convert.ToString(args[1]);
            Att_Return_Default = Convert.ToString(args[2]);

            return _dataCoordinator.GetAttrEnumDataByEnumText(Enumerator, Attribute_Name, Att_Return_Default);
        }

        /// <summary>
        //Reading attribute information  by  
        //   -attribute ID which attribute is dependent
        /// </summary>
        [ServiceFacadeMethod("GetAttrReferencedFromAttr")]
        static public object GetAttrReferencedFromAttr(ServiceEventArgs args)
        {
            int CorattId;

            // This method and GetAttrReferenceToAttr take the same single int slot; they differ
            // only in which coordinator method receives it.
            CorattId = Convert.ToInt32(args[0]);

            return _dataCoordinator.GetAttrReferencedFromAttr(CorattId);
        }

        /// <summary>
        //Reading information about attribute by   
        //  - attribute ID which depends from one    
        /// </summary>
        [ServiceFacadeMethod("GetAttrReferenceToAttr")]
        static public object GetAttrReferenceToAttr(ServiceEventArgs args)
        {
            int AttributeId;

            AttributeId = Convert.ToInt32(args[0]);

            return _dataCoordinator.GetAttrReferenceToAttr(AttributeId);
        }

        /// <summary>
        //Reading information about child item in relation by 
        //  - item and parent`s ID
        /// </summary>
        [ServiceFacadeMethod("GetChildItemByItemID")]
        static public object GetChildItemByItemID(ServiceEventArgs args)
        {
            int ItemId;
            int ParentId;

            // Slot 0 is the item id and slot 1 the parent id, passed to the coordinator in the
            // same order.
            ItemId = Convert.ToInt32(args[0]);
            ParentId = Convert.ToInt32(args[1]);

            return _dataCoordinator.GetChildItemByItemID(ItemId, ParentId);
        }

        /// <summary>
        //Reading a column`s information by its name of DataColumns list
        //   - parameter is like table_name.column_name
        /// </summary>
        [ServiceFacadeMethod("GetColumnData")]
        static public object GetColumnData(ServiceEventArgs args)
        {
            string ColumnName;

            // The dotted name is not split or checked here; it is forwarded whole.
            ColumnName = Convert.ToString(args[0]);

            return _dataCoordinator.GetColumnData(ColumnName);
        }

        /// <summary>
        //Reading a column`s information by a table name and a column name of DataColumns list
        /// </summary>
        [ServiceFacadeMethod("GetColumnDataByName")]
        static public object GetColumnDataByName(ServiceEventArgs args)
        {
            string TableName;
            string Column_Name;
            string CatchAs;

            TableName = Convert.ToString(args[0]);
            Column_Name = Convert.ToString(args[1]);
            // The third slot, CatchAs, is read as a string like the other two, so a null slot
            // reaches the coordinator as empty text.
            CatchAs = Convert.ToString(args[2]);

            return _dataCoordinator.GetColumnDataByName(TableName, Column_Name, CatchAs);
        }

        /// <summary>
        /// Reading information about all columns of table
        /// </summary>
        [ServiceFacadeMethod("GetColumnList")]
        static public object GetColumnList(ServiceEventArgs args)
        {
            string TableName;
            string[] strArray;

            TableName = Convert.ToString(args[0]);
            // Slot 1 carries the column array both ways: read with as, passed by ref, then
            // replaced with whatever the coordinator left in the variable.
            strArray = args[1] as string[];

            int InvokeResult = _dataCoordinator.GetColumnList(TableName, ref strArray);

            args[1] = strArray;
            return InvokeResult;
        }

        /// <summary>
        //Reading information about all data dictionary items 
        //  - by ID unique array
        /// </summary>
        [ServiceFacadeMethod("GetDDItemList")]
        static public object GetDDItemList(ServiceEventArgs args)
        {
            string[] strArray;

            // This call uses only slot 0, so that one slot serves as both input and output.
            strArray = args[0] as string[];

            int InvokeResult = _dataCoordinator.GetDDItemList(ref strArray);

            args[0] = strArray;
            return InvokeResult;
        }

        //Reading information about all data dictionary items
        //  - by RecordSet
        [ServiceFacadeMethod("GetDDItemListAsRS")]
        static public object GetDDItemListAsRS(ServiceEventArgs args)
        {
            Recordset recordset;

            // A non-Recordset value in slot 0 becomes null here, and after the call slot 0 holds
            // whatever the coordinator assigned.
            recordset = args[0] as Recordset;

            int InvokeResult = _dataCoordinator.GetDDItemListAsRS(ref recordset);

            args[0] = recordset;
            return InvokeResult;
        }

        ///<summary>
        //Reading information about all data dictionary items 
        //  -in unique array
        /// </summary>
        [ServiceFacadeMethod("GetDDItemListEX")]
        static public object GetDDItemListEX(ServiceEventArgs args)
        {
            string[] Items;
            int[] Items_Ids;
            string[] Tables;


            // Three parallel arrays: item names, item ids and tables. They are written back in the
            // same slots so that entries at the same index stay together.
            Items = args[0] as string[];
            Items_Ids = args[1] as int[];
            Tables = args[2] as string[];

            int InvokeResult = _dataCoordinator.GetDDItemListEX(ref Items, ref Items_Ids, ref Tables);

            args[0] = Items;
            args[1] = Items_Ids;
            args[2] = Tables;
            return InvokeResult;
        }

        //Reading information about all data dictionary tables
        // - unique array
        [ServiceFacadeMethod("GetDDTableList")]
        static public object GetDDTableList(ServiceEventArgs args)
        {
            string[] strArray;

            // Same one-slot, in-and-out pattern as GetDDItemList, but for tables.
            strArray = args[0] as string[];

            int InvokeResult = _dataCoordinator.GetDDTableList(ref strArray);

            args[0] = strArray;
            return InvokeResult;
        }

        //Reading information about all data dictionary tables
        // - by RecordSet
        [ServiceFacadeMethod("GetDDTableListAsRS")]
        static public object GetDDTableListAsRS(ServiceEventArgs args)
        {
            Recordset strArray;

            // This local holds a Recordset; a slot of any other type is cast to null before the
            // call.
            strArray = args[0] as Recordset;

            int InvokeResult = _dataCoordinator.GetDDTableListAsRS(ref strArray);

            args[0] = strArray;
            return InvokeResult;
        }


        [ServiceFacadeMethod("GetDDTableListEX")]
        static public object GetDDTableListEX(ServiceEventArgs args)
        {
            string[] Tables_Array;
            string[] Tables_Pks;

            // Slot 0 receives the table names and slot 1 the primary keys; both are written back
            // after the call.
            Tables_Array = args[0] as string[];
            Tables_Pks = args[1] as string[];

            int InvokeResult = _dataCoordinator.GetDDTableListEX(ref Tables_Array, ref Tables_Pks);

            args[0] = Tables_Array;
            args[1] = Tables_Pks;
            return InvokeResult;
        }

        /// <summary>
        //Reading one entity element data
        //   - entity name
        //   - identity element name
        //   - entity element name
        /// </summary>
        [ServiceFacadeMethod("GetEntityAttributeData")]
        static public object GetEntityAttributeData(ServiceEventArgs args)
        {
            string Entity_Name;
            string Identity_Att;
            string Return_Att;

            // Three strings in order: entity name, identity attribute, attribute to return. All
            // three pass through Convert.ToString, so nulls become empty text.
            Entity_Name = Convert.ToString(args[0]);
            Identity_Att = Convert.ToString(args[1]);
            Return_Att = Convert.ToString(args[2]);

            return _dataCoordinator.GetEntityAttributeData(Entity_Name, Identity_Att, Return_Att);
        }

        //Reading the first relation level attributes
        [ServiceFacadeMethod("GetFirstLevelRelAttr")]
        static public object GetFirstLevelRelAttr(ServiceEventArgs args)
        {
            int Item_Id;
            string[] atts;

            Item_Id = Convert.ToInt32(args[0]);
            // Slot 1 is expected to be a string array; after the call it holds whatever the
            // coordinator placed there.
            atts = args[1] as string[];

            int InvokeResult = _dataCoordinator.GetFirstLevelRelAttr(Item_Id, ref atts);

            args[1] = atts;
            return InvokeResult;
        }

        /// <summary>
        //Reading attributes number of item from data dictionary 
        /// </summary>
        [ServiceFacadeMethod("GetItemAttributesCount")]
        static public object GetItemAttributesCount(ServiceEventArgs args)
        {
            string Item_Name;

            // The count is returned directly as the method result, with nothing written back into
            // args.
            Item_Name = Convert.ToString(args[0]);

            return _dataCoordinator.GetItemAttributesCount(Item_Name);
        }

        ///<summary>
        //Reading item attributes information list from data dicionary
        //  - entity and relation Unique array
        /// </summary>
        [ServiceFacadeMethod("GetItemAttrList")]
        static public object GetItemAttrList(ServiceEventArgs args)
        {
            string ItemName;
            string[] atts;

            ItemName = Convert.ToString(args[0]);
            // By-name variant: the item is given by name in slot 0, and the attribute list comes
            // back in slot 1.
            atts = args[1] as string[];

            int InvokeResult = _dataCoordinator.GetItemAttrList(ItemName, ref atts);

            args[1] = atts;
            return InvokeResult;
        }

        /// <summary>
        /// Reading information about attributes of item from data dictionary 
        /// </summary>
        [ServiceFacadeMethod("GetItemAttrListAsRS")]
        static public object GetItemAttrListAsRS(ServiceEventArgs args)
        {
            string ItemName;
            Recordset recordset;

            ItemName = Convert.ToString(args[0]);
            // Recordset form of GetItemAttrList; a slot that is not a Recordset reaches the
            // coordinator as null.
            recordset = args[1] as Recordset;

            int InvokeResult = _dataCoordinator.GetItemAttrListAsRS(ItemName, ref recordset);

            args[1] = recordset;
            return InvokeResult;
        }

        /// <summary>
        //Reading information about item attributes from data dicionary
        //  - entity and relation unique array
        /// </summary>
        [ServiceFacadeMethod("GetItemAttrListByID")]
        static public object GetItemAttrListByID(ServiceEventArgs args)
        {
            int ItemId;
            string[] atts;

            // Same as GetItemAttrList but keyed by the int item id; a non-numeric slot 0 throws
            // FormatException before the call.
            ItemId = Convert.ToInt32(args[0]);
            atts = args[1] as string[];

            int InvokeResult = _dataCoordinator.GetItemAttrListByID(ItemId, ref atts);

            args[1] = atts;
            return InvokeResult;
        }

        /// <summary>
        //Reading information about item attributes from data dicionary
        //  - entity and relation in RecordSet
        /// </summary>
        [ServiceFacadeMethod("GetItemAttrListByIDAsRS")]
        static public object GetItemAttrListByIDAsRS(ServiceEventArgs args)
        {
            int ItemId;
            Recordset recordset;

            ItemId = Convert.ToInt32(args[0]);
            // Id-keyed recordset form; slot 1 is replaced after the call.
            recordset = args[1] as Recordset;

            int InvokeResult = _dataCoordinator.GetItemAttrListByIDAsRS(ItemId, ref recordset);

            args[1] = recordset;
            return InvokeResult;
        }

        ///<summary>
        //Reading information about item attributes from data dicionary
        //  - entity and relation in unique array
        /// </summary>
        [ServiceFacadeMethod("GetItemAttrListByIDEX")]
        static public object GetItemAttrListByIDEX(ServiceEventArgs args)
        {
            int ItemId;
            string[] atts;
            string[] Att_Catch_As;
            int[] AttrType;

            ItemId = Convert.ToInt32(args[0]);
            // Slots 1 to 3 are attribute names, catch-as names and attribute types, a string,
            // string, int[] sequence that must match what the caller passed in.
            atts = args[1] as string[];
            Att_Catch_As = args[2] as string[];
            AttrType = args[3] as int[];

            int InvokeResult = _dataCoordinator.GetItemAttrListByIDEX(ItemId, ref atts, ref Att_Catch_As, ref AttrType);

            args[1] = atts;
            args[2] = Att_Catch_As;
            args[3] = AttrType;
            return InvokeResult;
        }

        ///<summary>
        //Reading information about item of data dicionary
        //  - unique array
        /// </summary>
        [ServiceFacadeMethod("GetItemAttrListEX")]
        static public object GetItemAttrListEX(ServiceEventArgs args)
        {
            string ItemName;
            string[] atts;
            string[] Att_Catch_As;
            int[] AttrType;

            // By-name twin of GetItemAttrListByIDEX, with the same slot layout for the three
            // output arrays.
            ItemName = Convert.ToString(args[0]);
            atts = args[1] as string[];
            Att_Catch_As = args[2] as string[];
            AttrType = args[3] as int[];

            int InvokeResult = _dataCoordinator.GetItemAttrListEX(ItemName, ref atts, ref Att_Catch_As, ref AttrType);

            args[1] = atts;
            args[2] = Att_Catch_As;
            args[3] = AttrType;
            return InvokeResult;
        }

        ///<summary>
        //Читает значения по умолчанию для атрибутов класса
        //  - в уникальном массиве
        /// </summary>
        [ServiceFacadeMethod("GetItemAttrListWithDefaultValuesOnly")]
        static public object GetItemAttrListWithDefaultValuesOnly(ServiceEventArgs args)
        {
            int ItemTableNumber;
            string[] AttrsArray;
            int[] AttrTypes;
            string[] CatchesArray;
            string[] AttrClassesArray;

            ItemTableNumber = Convert.ToInt32(args[0]);
            // Slot order here is names, types, catch-as names, classes, which differs from
            // GetItemAttrListEX, where catch-as names come before types; callers must follow each
            // method's own order.
            AttrsArray = args[1] as string[];
            AttrTypes = args[2] as int[];
            CatchesArray = args[3] as string[];
            AttrClassesArray = args[4] as string[];

            // Held in var, so the method returns whatever type the coordinator returns, boxed as
            // object.
            var invokeResult = _dataCoordinator.GetItemAttrListWithDefaultValuesOnly(ItemTableNumber, ref AttrsArray, ref AttrTypes, ref CatchesArray, ref AttrClassesArray);

            args[1] = AttrsArray;
            args[2] = AttrTypes;
            args[3] = CatchesArray;
            args[4] = AttrClassesArray;
            return invokeResult;
        }

        ///<summary>
        //Читает значения по умолчанию для атрибутов класса
        //   - по имени класса
        //   - в уникальном массиве
        /// </summary>
        [ServiceFacadeMethod("GetItemAttrListWithDefaultValuesOnlyByName")]
        static public object GetItemAttrListWithDefaultValuesOnlyByName(ServiceEventArgs args)
        {
            string ItemName;
            string[] AttrsArray;
            int[] AttrTypes;
            string[] CatchesArray;
            string[] AttrClassesArray;

            ItemName = Convert.ToString(args[0]);
            // Uses the same four-array slot order as the table-number variant above; only slot 0
            // differs, a name instead of an int.
            AttrsArray = args[1] as string[];
            AttrTypes = args[2] as int[];
            CatchesArray = args[3] as string[];
            AttrClassesArray = args[4] as string[];

            var invokeResult = _dataCoordinator.GetItemAttrListWithDefaultValuesOnlyByName(ItemName, ref AttrsArray, ref AttrTypes, ref CatchesArray, ref AttrClassesArray);

            args[1] = AttrsArray;
            args[2] = AttrTypes;
            args[3] = CatchesArray;
            args[4] = AttrClassesArray;
            return invokeResult;
        }

        /// <summary>
        //Reading item id 
        //  - by entity table name
        /// </summary>
        [ServiceFacadeMethod("GetItemByTableName")]
        static public object GetItemByTableName(ServiceEventArgs args)
        {
            string Table_Name;

            // Only a table name is taken; the result is returned directly.
            Table_Name = Convert.ToString(args[0]);

            return _dataCoordinator.GetItemByTableName(Table_Name);
        }

        /// <summary>
        //Reading information about entity
        //   - entity name
        //   - get PK
        /// </summary>
        [ServiceFacadeMethod("GetItemData")]
        static public object GetItemData(ServiceEventArgs args)
        {
            string ItemName;
            string Att_Return_Default;
            bool bGetPk;

            ItemName = Convert.ToString(args[0]);
            Att_Return_Default = Convert.ToString(args[1]);
            // The final flag decides whether primary key data is requested; a null slot gives
            // false.
            bGetPk = Convert.ToBoolean(args[2]);

            return _dataCoordinator.GetItemData(ItemName, Att_Return_Default, bGetPk);
        }

        /// <summary>
        //Reading information about attribute by  
        //    - entity ID 
        //    - Table name or attribute, which identity item
        /// </summary>
        [ServiceFacadeMethod("GetItemDataByAttrID")]
        static public object GetItemDataByAttrID(ServiceEventArgs args)
        {
            int ItemId;
            string IdentityAtts;

            ItemId = Convert.ToInt32(args[0]);
            // Slot 0 is an int item id and slot 1 the identity attribute text.
            IdentityAtts = Convert.ToString(args[1]);

            return _dataCoordinator.GetItemDataByAttrID(ItemId, IdentityAtts);
        }

        /// <summary>
        //Reading information about entity
        //  - ID of entity
        //  - attribute, which identity this entity
        //  - get PK
        /// </summary>
        [ServiceFacadeMethod("GetItemDataByID")]
        static public object GetItemDataByID(ServiceEventArgs args)
        {
            int ItemId;
            string IdentityAttributes;
            bool bGetPk;

            ItemId = Convert.ToInt32(args[0]);
            IdentityAttributes = Convert.ToString(args[1]);
            // Same as GetItemDataByAttrID plus the primary-key flag in slot 2.
            bGetPk = Convert.ToBoolean(args[2]);

            return _dataCoordinator.GetItemDataByID(ItemId, IdentityAttributes, bGetPk);
        }

        /// <summary>
        //Reading information about all relations of item
        //  - relations number
        /// </summary>
        [ServiceFacadeMethod("GetItemDisplayedRelations")]
        static public object GetItemDisplayedRelations(ServiceEventArgs args)
        {
            int ItemId;
            string[] RelationsArray;
            int[] ParentId;
            int[] RelationType;

            ItemId = Convert.ToInt32(args[0]);
            // Slots 1 to 3 are parallel: relation names, parent ids and relation types, so entries
            // at the same index describe one relation.
            RelationsArray = args[1] as string[];
            ParentId = args[2] as int[];
            RelationType = args[3] as int[];

            var invokeResult = _dataCoordinator.GetItemDisplayedRelations(ItemId, ref RelationsArray, ref ParentId, ref RelationType);

            args[1] = RelationsArray;
            args[2] = ParentId;
            args[3] = RelationType;
            return invokeResult;
        }

        //Reading the entity`s PrimaryKey
        //  - item name
        [ServiceFacadeMethod("GetItemPrimaryKey")]
        static public object GetItemPrimaryKey(ServiceEventArgs args)
        {
            string ItemName;
            string[] RetVal;

            ItemName = Convert.ToString(args[0]);
            // The primary key columns come back in slot 1 as a string array.
            RetVal = args[1] as string[];

            int InvokeResult = _dataCoordinator.GetItemPrimaryKey(ItemName, ref RetVal);

            args[1] = RetVal;
            return InvokeResult;
        }

        /// <summary>
        //Read entity relations information
        //  - number of item relations
        /// </summary>
        [ServiceFacadeMethod("GetItemRelations")]
        static public object GetItemRelations(ServiceEventArgs args)
        {
            int Item_Index;
            string[] arRelsArray;
            int[] arParentId;
            int[] arRelType;

            // Same slot layout as GetItemDisplayedRelations: relation names, parent ids, relation
            // types in slots 1 to 3.
            Item_Index = Convert.ToInt32(args[0]);
            arRelsArray = args[1] as string[];
            arParentId = args[2] as int[];
            arRelType = args[3] as int[];

            int InvokeResult = _dataCoordinator.GetItemRelations(Item_Index, ref arRelsArray, ref arParentId, ref arRelType);

            args[1] = arRelsArray;
            args[2] = arParentId;
            args[3] = arRelType;
            return InvokeResult;
        }

        //Read entity relations information
        //  - number of item relations
        [ServiceFacadeMethod("GetItemRelationsEX")]
        static public object GetItemRelationsEX(ServiceEventArgs args)
        {
            int Item_Index;
            string[] arRelsArray;
            int[] arParentId;
            int[] arRelType;

            // Same layout and conversions as GetItemRelations; only the coordinator method
            // differs.
            Item_Index = Convert.ToInt32(args[0]);
            arRelsArray = args[1] as string[];
            arParentId = args[2] as int[];
            arRelType = args[3] as int[];

            int InvokeResult = _dataCoordinator.GetItemRelationsEX(Item_Index, ref arRelsArray, ref arParentId, ref arRelType);

            args[1] = arRelsArray;
            args[2] = arParentId;
            args[3] = arRelType;
            return InvokeResult;
        }

        /// <summary>
        //Reading error by error number
        /// </summary>
        [ServiceFacadeMethod("GetLastError")]
        static public object GetLastError(ServiceEventArgs args)
        {
            // args is not read. Because the coordinator is shared, any last-error state it keeps
            // is not tied to one caller.
            return _dataCoordinator.GetLastError();
        }

        /// <summary>
        //Reading information list about related tables for item
        // by item name (without semi relations and destination relation)
        /// </summary>
        [ServiceFacadeMethod("GetRelatedEntitiesForItem")]
        static public object GetRelatedEntitiesForItem(ServiceEventArgs args)
        {
            string Item_Name;
            string[] RetList;

            // By-name lookup; the list of related entities is written back into slot 1.
            Item_Name = Convert.ToString(args[0]);
            RetList = args[1] as string[];

            int InvokeResult = _dataCoordinator.GetRelatedEntitiesForItem(Item_Name, ref RetList);

            args[1] = RetList;
            return InvokeResult;
        }

        /// <summary>
        //Reading information list about related tables for item
        // by item ID (without semi relations and destination relation)
        /// </summary>
        [ServiceFacadeMethod("GetRelatedEntitiesForItemByID")]
        static public object GetRelatedEntitiesForItemByID(ServiceEventArgs args)
        {
            int Item_Id;
            string[] RetList;

            // Id-keyed twin of GetRelatedEntitiesForItem, with the same output slot.
            Item_Id = Convert.ToInt32(args[0]);
            RetList = args[1] as string[];

            int InvokeResult = _dataCoordinator.GetRelatedEntitiesForItemByID(Item_Id, ref RetList);

            args[1] = RetList;
            return InvokeResult;
        }

        [ServiceFacadeMethod("GetRelatedTablesExcludeSemi")]
        static public object GetRelatedTablesExcludeSemi(ServiceEventArgs args)
        {
            int Item_Id;
            string[] RetList;

            // Int item id in slot 0, string list in and out through slot 1.
            Item_Id = Convert.ToInt32(args[0]);
            RetList = args[1] as string[];

            int InvokeResult = _dataCoordinator.GetRelatedTablesExcludeSemi(Item_Id, ref RetList);

            args[1] = RetList;
            return InvokeResult;
        }

        [ServiceFacadeMethod("GetFullRelatedTablesExcludeSemi")]
        static public object GetFullRelatedTablesExcludeSemi(ServiceEventArgs args)
        {
            int Item_Id;
            string[] RetList;

            // Same inputs and output slot as GetRelatedTablesExcludeSemi; only the coordinator
            // method differs.
            Item_Id = Convert.ToInt32(args[0]);
            RetList = args[1] as string[];

            int InvokeResult = _dataCoordinator.GetFullRelatedTablesExcludeSemi(Item_Id, ref RetList);

            args[1] = RetList;
            return InvokeResult;
        }
        /// <summary>
        //Reading information about entity
        //  - entity name which identity parent element
        //  - relation index
        /// </summary>
        [ServiceFacadeMethod("GetRelatedItem")]
        static public object GetRelatedItem(ServiceEventArgs args)
        {
            int Item_Id;
            int Rel_Path_Index;

            // Slot 0 is the item id and slot 1 the relation path index, both converted with
            // Convert.ToInt32.
            Item_Id = Convert.ToInt32(args[0]);
            Rel_Path_Index = Convert.ToInt32(args[1]);

            return _dataCoordinator.GetRelatedItem(Item_Id, Rel_Path_Index);
        }

        /// <summary>
        //Reading information about attribute by   
        //  - relation index
        //  - attribute ID
        /// </summary>
        [ServiceFacadeMethod("GetRelatedItemByAttrID")]
        static public object GetRelatedItemByAttrID(ServiceEventArgs args)
        {
            int Item_Id;
            int Rel_Path_Index;
            int CorattId;

            // Three int slots: item id, relation path index and coratt id, in that order.
            Item_Id = Convert.ToInt32(args[0]);
            Rel_Path_Index = Convert.ToInt32(args[1]);
            CorattId = Convert.ToInt32(args[2]);

            return _dataCoordinator.GetRelatedItemByAttrID(Item_Id, Rel_Path_Index, CorattId);
        }


        [ServiceFacadeMethod("GetRelatedItemByAttrIDEX")]
        static public object GetRelatedItemByAttrIDEX(ServiceEventArgs args)
        {
            int Item_Id;
            int Rel_Path_Index;
            int CorattId;

            // Same three slots as GetRelatedItemByAttrID, sent to the EX coordinator method.
            Item_Id = Convert.ToInt32(args[0]);
            Rel_Path_Index = Convert.ToInt32(args[1]);
            CorattId = Convert.ToInt32(args[2]);

            return _dataCoordinator.GetRelatedItemByAttrIDEX(Item_Id, Rel_Path_Index, CorattId);
        }

        //Reading information about entity
        // - index of parent element, which is identity entity
        // - relation index
        [ServiceFacadeMethod("GetRelatedItemByItemID")]
        static public object GetRelatedItemByItemID(ServiceEventArgs args)
        {
            int Item_Id;
            int Rel_Path_Index;

            // Two int slots, item id then relation path index, and the result is returned
            // directly.
            Item_Id = Convert.ToInt32(args[0]);
            Rel_Path_Index = Convert.ToInt32(args[1]);

            return _dataCoordinator.GetRelatedItemByItemID(Item_Id, Rel_Path_Index);
        }

        //Reading information about relation from data dictionary
        //  - parameter is like source_entity.destination_entity
        [ServiceFacadeMethod("GetRelationData")]
        static public object GetRelationData(ServiceEventArgs args)
        {
            string Path;
            string Att_Return_Default;

            // The path is forwarded as given, without splitting it into its source and destination
            // parts.
            Path = Convert.ToString(args[0]);
            Att_Return_Default = Convert.ToString(args[1]);

            return _dataCoordinator.GetRelationData(Path, Att_Return_Default);
        }

        /// <summary>
        //Reading information about relation from data dictionary
        // - relations ID 
        /// </summary>
        [ServiceFacadeMethod("GetRelationDataByRelID")]
        static public object GetRelationDataByRelID(ServiceEventArgs args)
        {
            int Rel_number;
            string Path;

            // Slot 0 is the relation number and slot 1 a path string; a null path becomes empty
            // text.
            Rel_number = Convert.ToInt32(args[0]);
            Path = Convert.ToString(args[1]);

            return _dataCoordinator.GetRelationDataByRelID(Rel_number, Path);
        }

        /// <summary>
        //Reading information about table PrimaryKey
        // - table name
        /// </summary>
        [ServiceFacadeMethod("GetTablePrimaryKey")]
        static public object GetTablePrimaryKey(ServiceEventArgs args)
        {
            string TableName;
            string[] PK_List;

            // The table name is read from slot 0, and slot 1 returns the key column names.
            TableName = Convert.ToString(args[0]);
            PK_List = args[1] as string[];

            int invokeResult = _dataCoordinator.GetTablePrimaryKey(TableName, ref PK_List);

            args[1] = PK_List;
            return invokeResult;
        }

        //Working with attributes of items
        // move to next
        [ServiceFacadeMethod("MoveNextAttr")]
        static public object MoveNextAttr(ServiceEventArgs args)
        {
            // Takes no arguments, so any position it moves lives outside this class; because the
            // coordinator is static, every caller moves the same position.
            return _dataCoordinator.MoveNextAttr();
        }

        //Working with columns of tables
        //move to next
        [ServiceFacadeMethod("MoveNextColumn")]
        static public object MoveNextColumn(ServiceEventArgs args)
        {
            // Like MoveNextAttr but for columns, with the same shared-position behaviour.
            return _dataCoordinator.MoveNextColumn();
        }

        //Working with attributes of items
        //move to previous
        [ServiceFacadeMethod("MovePrevAttr")]
        static public object MovePrevAttr(ServiceEventArgs args)
        {
            // Reverse step of MoveNextAttr, on the same shared coordinator.
            return _dataCoordinator.MovePrevAttr();
        }

        //Working with columns of tables
        //move to previous
        [ServiceFacadeMethod("MovePrevColumn")]
        static public object MovePrevColumn(ServiceEventArgs args)
        {
            // Reverse step of MoveNextColumn.
            return _dataCoordinator.MovePrevColumn();
        }

        //Reading information about item
        // - item name
        [ServiceFacadeMethod("RetrieveItem")]
        static public object RetrieveItem(ServiceEventArgs args)
        {
            string ItemName;

            // Only a name is passed; the retrieved result is returned directly as the method
            // result.
            ItemName = Convert.ToString(args[0]);

            return _dataCoordinator.RetrieveItem(ItemName);
        }

        //Reading information about item
        // - item ID
        [ServiceFacadeMethod("RetrieveItemByID")]
        static public object RetrieveItemByID(ServiceEventArgs args)
        {
            int ItemId;

            // Id-keyed variant of RetrieveItem; a non-numeric slot throws FormatException here.
            ItemId = Convert.ToInt32(args[0]);

            return _dataCoordinator.RetrieveItemByID(ItemId);
        }

        //Reading information about table
        // - table name
        [ServiceFacadeMethod("RetrieveTable")]
        static public object RetrieveTable(ServiceEventArgs args)
        {
            string TableName;

            // Single table-name slot, forwarded as given.
            TableName = Convert.ToString(args[0]);

            return _dataCoordinator.RetrieveTable(TableName);
        }

        //Reading list of database columns
        // - table name
        [ServiceFacadeMethod("GetColumnNamesList")]
        static public object GetColumnNamesList(ServiceEventArgs args)
        {
            string TableName;
            string[] Names;

            TableName = Convert.ToString(args[0]);
            // Slot 1 carries the column name array in and out, following the same write-back
            // pattern as GetColumnList.
            Names = args[1] as string[];

            int InvokeResult = _dataCoordinator.GetColumnNamesList(TableName, ref Names);

            args[1] = Names;
            return InvokeResult;
        }
    }
}
