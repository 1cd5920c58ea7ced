/*
 * Builds the FROM and WHERE text that links an item's base table to a related item, and returns it
 * through the ref parameters. The relation's two item IDs decide which side is the source. The
 * source table's primary key columns become "= ?" placeholders. The relation's
 * underscore-separated path is then walked step by step, adding join conditions and collecting
 * tables in strFromList, which is finally turned into a comma-separated FROM list. Self joins get
 * one-letter aliases starting at 'A'. If the relation or base table is missing, empty strings are
 * returned.
 */
#region using directives

using System;
using Melradex.Shared.Log;
using Melradex.Shared.MelradexException;

#endregion

namespace Melradex.DataModel.DataDictionary.DataDictionary
{
	public partial class MelradexDataDictionary : ISPIDataDictionary, IDisposable
	{

	private void GetRelatedItemsCondition (int itemID,int relID, ref string szFrom, ref string szWHERE, ref string alias)
		{
			MELRADEXLogger.LogStartMethod();
			
            bool	moreThanOneResult	= true;

            bool    moreThanOneInnerResult = true;

			int			findResult;

			int			findResult2;

			string	strSourceItemID;

			string	strOtherItemID;

			string	strBaseTable;

			string	tempStrWHERE		= "";
			
			string	tempStrFrom			= "";

			string	strFromList			= "";

			string	firstAlias			= "";

			string	strAliasedTable;

			string	strAliasedTables				= "";

			string	strLinks			= string.Empty;

			string	strSourceAttrs;

			string	strPathStep;

			string	strDestAttrs;

			string	strFromTable;

			string	strSourceKey;

			string	strDestKey;

			// alias1 is the alias the next self join will use; alias2 is the alias of the previous
			// self-join step, and equals alias1 until the first self-join step finishes.
			char		alias1	= 'A';

			char		alias2	= 'A';

			bool		bFirstAlias	= true;
            
			try
			{
				// A null result skips all building, so szFrom, szWHERE and alias all end up empty
				// strings.
				dynamic	relationItems = GetDestItemsForItemByItemID (relID,itemID,itemID);
			
				if (relationItems != null)
				{				 
                    int childItemID = Convert.ToInt32(relationItems.ChildItemID);

                    // Whichever of child or parent equals itemID becomes the source side; the
                    // other side is only used below to detect a relation of an item to itself.
                    if (childItemID == itemID)
                    {
                        strSourceItemID = Convert.ToString(relationItems.ChildItemID);
                        strOtherItemID = Convert.ToString(relationItems.ParentItemID);
                    }
                    else
                    {
                        strSourceItemID = Convert.ToString(relationItems.ParentItemID);
                        strOtherItemID = Convert.ToString(relationItems.ChildItemID);
                    }

					strBaseTable	= GetBaseTableForItem (Convert.ToInt32(strSourceItemID));

					if (!String.IsNullOrEmpty(strBaseTable))
					{
						String		tablePK = null;
						String		sourceTableKeyAttrRel;

						tablePK	= GetTablePkList (strBaseTable);

						// Splits the comma-separated primary key attribute IDs; for "3,7" on table
						// T this yields "T.<attr 3> = ? AND T.<attr 7> = ? ".
						do
						{
							findResult = tablePK.IndexOf(",");

							if (findResult == -1)
							{
								moreThanOneResult	= false;

								sourceTableKeyAttrRel	= tablePK;
							}
							else
							{
								sourceTableKeyAttrRel	= tablePK.Substring(0,findResult);
									
								tablePK		= tablePK.Substring(findResult+1);
							}

                            String tableAlias;

                            // For a relation of an item to itself with a path, the key columns are
                            // qualified with alias 'A' rather than the table name, because alias1
                            // has not advanced yet.
                            if (strSourceItemID.Equals(strOtherItemID) && (relationItems.Path != "0"))
                            {
                                tableAlias = alias1.ToString();
                            }
                            else
                            {
                                tableAlias = strBaseTable;
                            }
                        
							tempStrWHERE = tempStrWHERE+tableAlias+ "." +
										  AttributesCollection[Convert.ToInt32(sourceTableKeyAttrRel)].Attribute_Name;

							if (findResult == -1)
								tempStrWHERE = tempStrWHERE + " = ? ";
							else
								tempStrWHERE = tempStrWHERE + " = ? AND ";
                        
						}
						while (moreThanOneResult);

						// Resets the flag so the path loop below can reuse it.
						moreThanOneResult = true;

						// Path "0" means a direct relation, so only the base table goes into FROM;
						// otherwise a path such as "12_-5" holds attribute relation 12 followed by
						// filter relation 5.
						if (relationItems.Path != "0")
						{
							strLinks	=  relationItems.Path;
							
							do
							{
								findResult = strLinks.IndexOf("_");

								if (findResult == -1)
								{
									moreThanOneResult	= false;
									strPathStep	= strLinks;
								}
								else
								{
									strPathStep	= strLinks.Substring(0,findResult);
									
									strLinks		= strLinks.Substring(findResult+1);
								}

								// Every step, including the first, is joined to the text built so
								// far with " AND ".
								tempStrWHERE	+= " AND ";
								
								if (Convert.ToInt32(strPathStep) > 0)
								{
									dynamic linkItem	= GetAttrRel (Convert.ToInt32(strPathStep));
									
									strSourceAttrs	= linkItem.SourceAttr;
									
									strDestAttrs	= linkItem.DestAttr;
																				
									// The source and destination attribute lists are read in
									// parallel, so they are expected to hold the same number of
									// comma-separated IDs; the loop ends when the source list has
									// no comma left.
									do
									{
                                        findResult = strSourceAttrs.IndexOf(",");
									    findResult2 = strDestAttrs.IndexOf(",");
																
										if (findResult == -1)
										{
											moreThanOneInnerResult	= false;
											strSourceKey	= strSourceAttrs;
											strDestKey = strDestAttrs;
										}
										else
										{
											strSourceKey	= strSourceAttrs.Substring(0,findResult);
									
											strSourceAttrs	= strSourceAttrs.Substring(findResult+1);

											strDestKey	= strDestAttrs.Substring(0,findResult2);
									
											strDestAttrs	= strDestAttrs.Substring(findResult2+1);
																	
										}
		
										// Two self-join steps on table T give "T.<dest> = A.<src>"
										// and then "A.<dest> = B.<src>", chaining each alias to
										// the previous one.
										if (linkItem.SourceTable == linkItem.DestTable)
										{
											// self join: every step gets its own alias
											AddUniqueString(ref strFromList, linkItem.SourceTable);

											strAliasedTable	= linkItem.SourceTable;
											strAliasedTable	+= " ";
											strAliasedTable	+= alias1.ToString();

											AddUniqueString(ref strFromList, strAliasedTable);

											if (alias != null)
												AddUniqueString(ref strAliasedTables, strAliasedTable);

											if (alias2 != alias1)
												tempStrWHERE	+= alias2.ToString();
											else
												tempStrWHERE	+= linkItem.SourceTable;

											tempStrWHERE	+= ".";
											tempStrWHERE	+= AttributesCollection[Convert.ToInt32(strDestKey)].Attribute_Name;
											tempStrWHERE	+= " = ";
											tempStrWHERE	+= alias1.ToString();
											tempStrWHERE	+= ".";
											tempStrWHERE	+= AttributesCollection[Convert.ToInt32(strSourceKey)].Attribute_Name;
											tempStrWHERE	+= " AND ";

											if (bFirstAlias)
											{
												firstAlias	= alias1.ToString();
												bFirstAlias	= false;
											}

											// The aliases advance only after the last key pair of
											// a step, so every column pair in one step shares the
											// same alias.
											if (!moreThanOneInnerResult)
											{
												alias2 = alias1;
												alias1++;
											}
										}
										else
										{
											AddUniqueString(ref strFromList, linkItem.SourceTable);

											tempStrWHERE	+= linkItem.SourceTable;
											tempStrWHERE	+= ".";
											tempStrWHERE	+= AttributesCollection[Convert.ToInt32(strSourceKey)].Attribute_Name;
											tempStrWHERE	+= " = ";

											AddUniqueString(ref strFromList, linkItem.DestTable);

											// A destination table already registered as aliased is
											// referred to by the first alias handed out, so the
											// join attaches to the self-joined copy.
											if (strAliasedTables.Contains(linkItem.DestTable))
												tempStrWHERE	+= firstAlias;
											else
												tempStrWHERE	+= linkItem.DestTable;

											tempStrWHERE	+= ".";
											tempStrWHERE	+= AttributesCollection[Convert.ToInt32(strDestKey)].Attribute_Name;
											tempStrWHERE	+= " AND ";
										}
	                               }
									while (moreThanOneInnerResult);

									moreThanOneInnerResult = true;

									// Drops the trailing " AND " (5 characters) left by the last
									// column pair.
									tempStrWHERE	= tempStrWHERE.Substring(0,tempStrWHERE.Length-5);
								}
								else
								{
									// A negative step is the negated ID of a filter relation; its
									// RelationShipID names the attribute relation used for the
									// join columns.
									dynamic filterItem	= GetAttrFilterRel (Convert.ToInt32(strPathStep)*(-1));

									dynamic linkItem	= GetAttrRel (Convert.ToInt32(filterItem.RelationShipID));
									
									strSourceAttrs		= linkItem.SourceAttr;
									strDestAttrs		= linkItem.DestAttr;

									do
									{
                                        findResult = strSourceAttrs.IndexOf(",");
									    findResult2 = strDestAttrs.IndexOf(",");
																
										if (findResult == -1)
										{
											moreThanOneInnerResult	= false;
											strSourceKey	= strSourceAttrs;
											strDestKey = strDestAttrs;
										}
										else
										{
											strSourceKey	= strSourceAttrs.Substring(0,findResult);
									
											strSourceAttrs	= strSourceAttrs.Substring(findResult+1);

											strDestKey	= strDestAttrs.Substring(0,findResult2);
									
											strDestAttrs	= strDestAttrs.Substring(findResult2+1);
										}

										AddUniqueString(ref strFromList, linkItem.SourceTable);

										tempStrWHERE	+= linkItem.SourceTable;
										tempStrWHERE	+= ".";
										tempStrWHERE	+= AttributesCollection[Convert.ToInt32(strSourceKey)].Attribute_Name;
										tempStrWHERE	+= " = ";

										if (linkItem.SourceTable == linkItem.DestTable)
										{
											strAliasedTable	= linkItem.DestTable;
											strAliasedTable	+= " ";
											strAliasedTable	+= alias1.ToString();

											if (alias != null)
												AddUniqueString(ref strAliasedTables, strAliasedTable);

											AddUniqueString(ref strFromList, strAliasedTable);

											tempStrWHERE	+= alias1.ToString();
											tempStrWHERE	+= ".";
											tempStrWHERE	+= AttributesCollection[Convert.ToInt32(strDestKey)].Attribute_Name;
											tempStrWHERE	+= " AND ";

											if (bFirstAlias)
											{
												firstAlias	= alias1.ToString();
												bFirstAlias	= false;
											}

											// Unlike the positive branch, alias2 is not updated
											// here, so only alias1 moves on.
											if (!moreThanOneInnerResult)
												alias1++;
										}
										else
										{
											AddUniqueString(ref strFromList, linkItem.DestTable);

											tempStrWHERE	+= linkItem.DestTable;
											tempStrWHERE	+= ".";
											tempStrWHERE	+= AttributesCollection[Convert.ToInt32(strDestKey)].Attribute_Name;
											tempStrWHERE	+= " AND ";
										}
									}
									while (moreThanOneInnerResult);

									// No trimming is needed here, because the filter comparison
									// follows the last " AND ".
									moreThanOneInnerResult = true;

									// The filter value is appended as written into the SQL text,
									// not as a "?" placeholder.
									tempStrWHERE	+= filterItem.Entity_Name;
									tempStrWHERE	+= ".";
									tempStrWHERE	+= filterItem.Attribute_Name;
									tempStrWHERE	+= " = ";
									tempStrWHERE	+= filterItem.AttributeValue;
								}
							}
							while (moreThanOneResult);

							moreThanOneResult = true;
						}
						else
						{
							AddUniqueString(ref strFromList, strBaseTable);	// direct relation: the item's own table
						}

						// strFromList is read as '!'-separated entries after its first character
						// is dropped.
						strFromList	= strFromList.Substring(1, strFromList.Length-1);

						do
						{
							findResult = strFromList.IndexOf("!");

							if (findResult == -1)
							{
								moreThanOneResult	= false;
								strFromTable	= strFromList;
								tempStrFrom		+= strFromTable;
							}
							else
							{
								strFromTable	= strFromList.Substring(0,findResult);
								strFromList		= strFromList.Substring(findResult+1);
								tempStrFrom		+= strFromTable;
								tempStrFrom		+= ", ";
							}
						}
						while (moreThanOneResult);

						tempStrFrom	= tempStrFrom.Substring(0, tempStrFrom.Length-2);
					}
                }
			}
			catch (Exception ex)
			{
				MELRADEXLogger.LogException("GetRelatedItemsCondition failed: ",ex);
				throw new MelradexBaseException("GetRelatedItemsCondition failed: ",ex);
			}
			
            // The aliased-table list is only filled when the caller passed a non-null alias;
            // otherwise alias comes back empty.
            alias = strAliasedTables;

			szWHERE	=  tempStrWHERE;

            szFrom = tempStrFrom;


            MELRADEXLogger.LogEndMethod();
		}	
    }
}
