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

			string	szTemp				= "";

			string	strLinks			= string.Empty;

			string	strEntityName;

			string	strTempAlias;

			string	strTempString;

			string	strFromTable;

			string	outerSingleEntityCondition;

			string	outerSignleAttributeCondition;

			char		alias1	= 'A';

			char		alias2	= 'A';

			bool		bFirstAlias	= true;
            
			try
			{
				object	destItemID_temp = GetDestItemsForItemByItemID (relID,itemID,itemID);
			
				if (((dynamic)destItemID_temp) != null)
				{				 
                    int destItemID = Convert.ToInt32(((dynamic)destItemID_temp).ChildItemID);

                    if (destItemID == itemID)
                    {
                        strSourceItemID = Convert.ToString(((dynamic)destItemID_temp).ChildItemID);
                        strOtherItemID = Convert.ToString(((dynamic)destItemID_temp).ParentItemID);
                    }
                    else
                    {
                        strSourceItemID = Convert.ToString(((dynamic)destItemID_temp).ParentItemID);
                        strOtherItemID = Convert.ToString(((dynamic)destItemID_temp).ChildItemID);
                    }

					strBaseTable	= GetBaseTableForItem (Convert.ToInt32(strSourceItemID));

					if (!String.IsNullOrEmpty(strBaseTable))
					{
						String		tablePK = null;
						String		sourceTableKeyAttrRel;

						tablePK	= GetTablePkList (strBaseTable);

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

                            if (strSourceItemID.Equals(strOtherItemID) && (((dynamic)destItemID_temp).Path != "0"))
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

						moreThanOneResult = true;

						if (((dynamic)destItemID_temp).Path != "0")
						{
							strLinks	=  ((dynamic)destItemID_temp).Path;
							
							do
							{
								findResult = strLinks.IndexOf("_");

								if (findResult == -1)
								{
									moreThanOneResult	= false;
									strTempAlias	= strLinks;
								}
								else
								{
									strTempAlias	= strLinks.Substring(0,findResult);
									
									strLinks		= strLinks.Substring(findResult+1);
								}

								tempStrWHERE	+= " AND ";
								
								if (Convert.ToInt32(strTempAlias) > 0)
								{
									dynamic strLinkItem	= GetAttrRel (Convert.ToInt32(strTempAlias));
									
									strEntityName	= (string)strLinkItem.SourceAttr;
									
									strTempString	= (string)strLinkItem.DestAttr;
																				
									do
									{
                                        findResult = strEntityName.IndexOf(",");
									    findResult2 = strTempString.IndexOf(",");
																
										if (findResult == -1)
										{
											moreThanOneInnerResult	= false;
											outerSingleEntityCondition	= strEntityName;
											outerSignleAttributeCondition = strTempString;
										}
										else
										{
											outerSingleEntityCondition	= strEntityName.Substring(0,findResult);
									
											strEntityName	= strEntityName.Substring(findResult+1);

											outerSignleAttributeCondition	= strTempString.Substring(0,findResult2);
									
											strTempString	= strTempString.Substring(findResult2+1);
																	
										}
		
										if (strLinkItem.SourceTable == strLinkItem.DestTable)
										{
											// self join: every step gets its own alias
											AddUniqueString(ref strFromList, strLinkItem.SourceTable);

											strAliasedTable	= strLinkItem.SourceTable;
											strAliasedTable	+= " ";
											strAliasedTable	+= alias1.ToString();

											AddUniqueString(ref strFromList, strAliasedTable);

											if (alias != null)
												AddUniqueString(ref szTemp, strAliasedTable);

											if (alias2 != alias1)
												tempStrWHERE	+= alias2.ToString();
											else
												tempStrWHERE	+= strLinkItem.SourceTable;

											tempStrWHERE	+= ".";
											tempStrWHERE	+= AttributesCollection[Convert.ToInt32(outerSignleAttributeCondition)].Attribute_Name;
											tempStrWHERE	+= " = ";
											tempStrWHERE	+= alias1.ToString();
											tempStrWHERE	+= ".";
											tempStrWHERE	+= AttributesCollection[Convert.ToInt32(outerSingleEntityCondition)].Attribute_Name;
											tempStrWHERE	+= " AND ";

											if (bFirstAlias)
											{
												firstAlias	= alias1.ToString();
												bFirstAlias	= false;
											}

											alias2 = alias1;
											alias1++;
										}
										else
										{
											AddUniqueString(ref strFromList, strLinkItem.SourceTable);

											tempStrWHERE	+= strLinkItem.SourceTable;
											tempStrWHERE	+= ".";
											tempStrWHERE	+= AttributesCollection[Convert.ToInt32(outerSingleEntityCondition)].Attribute_Name;
											tempStrWHERE	+= " = ";

											AddUniqueString(ref strFromList, strLinkItem.DestTable);

											if (szTemp.Contains(strLinkItem.DestTable))
												tempStrWHERE	+= firstAlias;
											else
												tempStrWHERE	+= strLinkItem.DestTable;

											tempStrWHERE	+= ".";
											tempStrWHERE	+= AttributesCollection[Convert.ToInt32(outerSignleAttributeCondition)].Attribute_Name;
											tempStrWHERE	+= " AND ";
										}
	                               }
									while (moreThanOneInnerResult);

									moreThanOneInnerResult = true;

									tempStrWHERE	= tempStrWHERE.Substring(0,tempStrWHERE.Length-5);
								}
								else
								{
									dynamic filterItem	= GetAttrFilterRel (Convert.ToInt32(strTempAlias)*(-1));

									dynamic strLinkItem	= GetAttrRel (Convert.ToInt32(filterItem.RelationShipID));
									
									strEntityName		= (string)strLinkItem.SourceAttr;
									strTempString		= (string)strLinkItem.DestAttr;

									do
									{
                                        findResult = strEntityName.IndexOf(",");
									    findResult2 = strTempString.IndexOf(",");
																
										if (findResult == -1)
										{
											moreThanOneInnerResult	= false;
											outerSingleEntityCondition	= strEntityName;
											outerSignleAttributeCondition = strTempString;
										}
										else
										{
											outerSingleEntityCondition	= strEntityName.Substring(0,findResult);
									
											strEntityName	= strEntityName.Substring(findResult+1);

											outerSignleAttributeCondition	= strTempString.Substring(0,findResult2);
									
											strTempString	= strTempString.Substring(findResult2+1);
										}

										AddUniqueString(ref strFromList, strLinkItem.SourceTable);

										tempStrWHERE	+= strLinkItem.SourceTable;
										tempStrWHERE	+= ".";
										tempStrWHERE	+= AttributesCollection[Convert.ToInt32(outerSingleEntityCondition)].Attribute_Name;
										tempStrWHERE	+= " = ";

										if (strLinkItem.SourceTable == strLinkItem.DestTable)
										{
											strAliasedTable	= strLinkItem.DestTable;
											strAliasedTable	+= " ";
											strAliasedTable	+= alias1.ToString();

											if (alias != null)
												AddUniqueString(ref szTemp, strAliasedTable);

											AddUniqueString(ref strFromList, strAliasedTable);

											tempStrWHERE	+= alias1.ToString();
											tempStrWHERE	+= ".";
											tempStrWHERE	+= AttributesCollection[Convert.ToInt32(outerSignleAttributeCondition)].Attribute_Name;
											tempStrWHERE	+= " AND ";

											if (bFirstAlias)
											{
												firstAlias	= alias1.ToString();
												bFirstAlias	= false;
											}

											alias1++;
										}
										else
										{
											AddUniqueString(ref strFromList, strLinkItem.DestTable);

											tempStrWHERE	+= strLinkItem.DestTable;
											tempStrWHERE	+= ".";
											tempStrWHERE	+= AttributesCollection[Convert.ToInt32(outerSignleAttributeCondition)].Attribute_Name;
											tempStrWHERE	+= " AND ";
										}
									}
									while (moreThanOneInnerResult);

									moreThanOneInnerResult = true;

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
			
            alias = szTemp;

			szWHERE	=  tempStrWHERE;

            szFrom = tempStrFrom;


            MELRADEXLogger.LogEndMethod();
		}	
    }
}
