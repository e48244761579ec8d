/*
 * Connects the host application's address views to a MySQL address database. It fills grids from
 * SQL text, opens a document form when a row is double-clicked, writes one address record plus its
 * communication rows, and returns customer keys picked through a query form. Every database entry
 * point first checks the shared Cmds.connectionInfo with Cmds.CheckAll and then opens its own
 * short-lived connection. Table names, key field names and user messages come from the static
 * members of Cmds and ErpBinding. The other interface members do nothing, return null or throw
 * NotSupportedException.
 */
using Cobra.ErpConnectBL.Interfaces;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Management;
using System.Windows.Forms;

namespace GSOfficeWawi
{
	/// <summary>
	/// Holds no connection between calls, so Dispose has nothing to release; each method opens and
	/// closes its own MySqlConnection.
	/// </summary>
	public class ErpSession : IErpSession, IDisposable
	{
		public IErpBinding Binding { get; private set; }
		public ErpCompany Company { get; private set; }
		public string NavPaneDirectoryName
		{ get { return Cmds.NavPaneDirectoryName; } }
		public string ToolbarName
		{ get { return Cmds.ToolbarName; } }
		/// <summary>
		/// The array is chosen again on every read. A version below 2015 from the Tools helper gets
		/// the small-icon set, and anything else gets the large-image-with-text set.
		/// </summary>
		public ErpCommandItem[] SupportedCommands
		{
			get
			{
				if (Tools.RegistryCobraVersion() < 2015)
				{ return erpCommandsOld; }
				else
				{ return erpCommands; }
			}
		}

		/// <summary>
		/// Same five commands in the same order and toolbar positions as erpCommands; only the
		/// icons and the button style differ. ExecuteCustomCommand handles the two custom entries.
		/// </summary>
		private ErpCommandItem[] erpCommandsOld = new ErpCommandItem[]
		{
			new ErpCommandItem(ErpCommand.WawiLogin, "Datenübergabe", Resource.data_mini_play) { ToolbarItem = { Position = 0 } },
			new ErpCommandItem(ErpCommand.WawiOrder, "Datenübergabe Recherchierte", Resource.data_copy_mini_play) { ToolbarItem = { Position = 1 } },
			new ErpCommandItem(ErpCommand.WawiOpenErpSystem, "Sage Adressen Recherche", Resource.briefcase2_document_mini) { ToolbarItem = { Position = 2 } },
			new ErpCommandItem(ErpCommand.CustomCommand1, "Registrierung", Resource.keys_mini) { ToolbarItem = { Position = 3 } },
			new ErpCommandItem(ErpCommand.CustomCommand2, "Information", Resource.information_mini) { ToolbarItem = { Position = 4 } }
		};

		private ErpCommandItem[] erpCommands = new ErpCommandItem[]
		{
			new ErpCommandItem(ErpCommand.WawiLogin, "Datenübergabe Adresse", Resource.data_play) { ToolbarItem = { Position = 0, ButtonStyle = ButtonStyle.LargeImageWithText } },
			new ErpCommandItem(ErpCommand.WawiOrder, "Datenübergabe Recherchierte", Resource.data_copy_play) { ToolbarItem = { Position = 1, ButtonStyle = ButtonStyle.LargeImageWithText } },
			new ErpCommandItem(ErpCommand.WawiOpenErpSystem, "Sage Adressen Recherche", Resource.briefcase2_document) { ToolbarItem = { Position = 2, ButtonStyle = ButtonStyle.LargeImageWithText } },
			new ErpCommandItem(ErpCommand.CustomCommand1, "Registrierung", Resource.keys) { ToolbarItem = { Position = 3, ButtonStyle = ButtonStyle.LargeImageWithText } },
			new ErpCommandItem(ErpCommand.CustomCommand2, "Information", Resource.about_mini) { ToolbarItem = { Position = 4, ButtonStyle = ButtonStyle.LargeImageWithText } }
		};

		public ErpSession(ErpBinding erpBinding, ErpCompany erpCompany)
		{
			Binding = erpBinding;
			Company = erpCompany;
		}
		/// <summary>
		/// commandName is run directly as the adapter's SELECT text, and the whole result comes
		/// back as a DataTable. A failed connection check returns null instead of a table.
		/// </summary>
		public object CreateDataSource(string commandName)
		{
			if (!Cmds.CheckAll(Cmds.connectionInfo))
			{ return null; }

			var dt = new DataTable();

			using (MySqlConnection innerConnection = new MySqlConnection(Cmds.connectionInfo))
			{
				innerConnection.Open();
				using (var dataAdapter = new MySqlDataAdapter(commandName, innerConnection))
				{
					dataAdapter.Fill(dt);
					// Returning inside the using blocks still disposes the adapter and the
					// connection; the filled DataTable keeps its rows after they close.
					return dt;
				}
			}
		}
		/// <summary>
		/// values is ignored, so a sub view gets exactly what CreateDataSource returns for the same
		/// SQL text.
		/// </summary>
		public object CreateSubDataSource(string commandName, object values)
		{
			return CreateDataSource(commandName);
		}
		/// <summary>
		/// Rows that are not DataRowView are ignored, and errors are shown in a message box rather
		/// than passed on to the caller.
		/// </summary>
		public void RowDoubleClick(object rowObject)
		{
			if (rowObject is DataRowView)
			{
				try
				{
					if (!Cmds.CheckAll(Cmds.connectionInfo))
					{ return; }

					DataRowView drv = (rowObject as DataRowView);
					// The form opens only when the grid's first column carries this name; the
					// first cell is then taken as the integer id passed to FormBelege.
					if (drv.Row.Table.Columns[0].ToString() == "XXXID1")
					{ FormBelege.ShowFormBelege(Convert.ToInt32(drv.Row.ItemArray[0])); }
				}
				catch (Exception ex) { MessageBox.Show(Cmds.msgBelegeError + "\n\n" + ex.Message, Cmds.msgError, MessageBoxButtons.OK, MessageBoxIcon.Error); }
			}
		}
		public CommandItem[] GetContextMenuForRow(object rowObject)
		{
			return null;
		}
		public void ContextMenuItemClicked(CommandItem commandItem, object rowObject)
		{ }
		public void OpenErpSystem()
		{
			throw new NotSupportedException();
		}
		public void ShowCustomer(string customerNumber)
		{
			throw new NotSupportedException();
		}
		/// <summary>
		/// Writes one address row and up to eleven communication rows. When a new record is
		/// inserted, customerNumber is replaced by the generated number, so the caller gets the new
		/// key back through ref.
		/// </summary>
		public bool UpdateOrInsertCustomer(ref string customerNumber, IFieldValue[] values, TransferMode mode)
		{
			// This failure throws before the try block, so no error box is shown here.
			if (!Cmds.CheckAll(Cmds.connectionInfo))
			{ throw new Exception(""); }

			if (mode == TransferMode.SaveErpisObendrauf)
			{
				if (MessageBox.Show(Cmds.msgDataExportConfirm, Cmds.msgConfirmation, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				{ return false; }
			}

			bool result = false;
			string sqlInsertUpdate = "";
			string sqlInsertUpdateKom = "";
			string msgInfo = "";
			string paramVal = "";
			try
			{
				List<string> parms = new List<string>();
				List<string> parmsval = new List<string>();
				List<string> parmsupdate = new List<string>();

				using (Cmds.KomDaten komdaten = new Cmds.KomDaten())
				using (MySqlConnection innerConnection = new MySqlConnection(Cmds.connectionInfo))
				{
					innerConnection.Open();

					// A number that is given but not found in the address table is cleared. The
					// record is then inserted under a fresh number rather than updated, so a stale
					// "4711" becomes a new customer.
					if (customerNumber != "")
					{
						string sqlsel = String.Format("SELECT {0} FROM {1} WHERE {2}=@customerNumber;",
							ErpBinding.adressenKey.Name, Cmds.TableAdressen, ErpBinding.adressenKey.Name);
						var selectCommand = new MySqlCommand(sqlsel, innerConnection);
						selectCommand.Parameters.AddWithValue("@customerNumber", customerNumber);
						var obj = selectCommand.ExecuteScalar();
						if (obj == null)
						{ customerNumber = ""; }
					}

					for (int i = 0; i < values.Length; i++)
					{
						// Accepts only non-system fields that are not on this exclusion list, and
						// only the first occurrence of each name. A second "Name1" in values is
						// skipped because it is already in parms.
						if ((!values[i].IsSystem)
						&& (values[i].Name != "KundNr") && (values[i].Name != "KundGr")
						&& (values[i].Name != "Kreditlimit") && (values[i].Name != "UStIDNr") && (values[i].Name != "Steuernummer")
						&& (values[i].Name != "Gesamtrabatt_Proz") && (values[i].Name != "Rabatt_Proz")
						&& (values[i].Name != "umsatz") && (values[i].Name != "saldo") && (values[i].Name != "zahlart") && (values[i].Name != "versart")
						&& (values[i].Name != "fremdnr") && (values[i].Name != "letzterumsatz") && (values[i].Name != "preisgr") && (values[i].Name != "rabattgr")
						&& (values[i].Name != "kennung1") && (values[i].Name != "kennung2") && (values[i].Name != "lmahnung") && (values[i].Name != "kumsatz")
						&& (values[i].Name != "VERTRETER") && (values[i].Name != "altumsatz") && (values[i].Name != "altsaldo")
						&& (values[i].Name != "DebitorenNr")
						&& (parms.IndexOf(values[i].Name) == -1)
						)
						{
							// The name is added before the empty-value check, and the null
							// placeholder below still adds a value. That keeps parms[i] paired
							// with parmsval[i], which the UPDATE branch relies on.
							parms.Add(values[i].Name);
							if (values[i].Name != ErpBinding.timeStampFieldName.Name)
							{
								// A null value becomes SQL null for every type. A blank or
								// whitespace value becomes null only for non-string types, so an
								// empty string is still written as ''. The timestamp field skips
								// this check.
								if ((values[i].Value == null) || ((values[i].Type != FieldType.String) && (values[i].Value.ToString().Trim() == "")))
								{ parmsval.Add("null"); continue; }
							}

							switch (values[i].Type)
							{
								case FieldType.DateTime:
									// The timestamp field always gets the current local time;
									// whatever value was passed for it is ignored.
									if (values[i].Name == ErpBinding.timeStampFieldName.Name)
									{ parmsval.Add(String.Format("'{0}'", Tools.MySQLFormatDateTime(DateTime.Now, true))); }
									else
									{ parmsval.Add(String.Format("'{0}'", Tools.MySQLFormatDateTime(Convert.ToDateTime(values[i].Value.ToString()), true))); }
									break;
								case FieldType.Float:
									// The direct cast expects the boxed value to be a float, and
									// any other boxed numeric type throws here.
									parmsval.Add(Tools.MySQLFormatFloat((float)values[i].Value));
									break;
								case FieldType.Long:
									parmsval.Add(values[i].Value.ToString());
									break;
								case FieldType.String:
									// The upper-cased name is matched against the communication
									// fields. A matching value is both written to the address row
									// and copied, escaped, into the komdaten entry, which is
									// marked active for the UPDATE branch.
									string fName = values[i].Name.ToUpper();
									paramVal = MySqlHelper.EscapeString(values[i].Value.ToString());
									parmsval.Add(String.Format("'{0}'", paramVal));

									if (fName == "TELEFON1") { komdaten["TEL1"].Komwert = paramVal; komdaten["TEL1"].Aktiv = true; }
									if (fName == "TELEFON2") { komdaten["TEL2"].Komwert = paramVal; komdaten["TEL2"].Aktiv = true; }
									if (fName == "TELEFAX1") { komdaten["FAX1"].Komwert = paramVal; komdaten["FAX1"].Aktiv = true; }
									if (fName == "TELEFAX2") { komdaten["FAX2"].Komwert = paramVal; komdaten["FAX2"].Aktiv = true; }
									if (fName == "MOBILTELEFON1") { komdaten["MOBIL1"].Komwert = paramVal; komdaten["MOBIL1"].Aktiv = true; }
									if (fName == "MOBILTELEFON2") { komdaten["MOBIL2"].Komwert = paramVal; komdaten["MOBIL2"].Aktiv = true; }
									if (fName == "EMAIL1") { komdaten["EMAIL1"].Komwert = paramVal; komdaten["EMAIL1"].Aktiv = true; }
									if (fName == "EMAIL2") { komdaten["EMAIL2"].Komwert = paramVal; komdaten["EMAIL2"].Aktiv = true; }
									if (fName == "TELEX") { komdaten["TELEX"].Komwert = paramVal; komdaten["TELEX"].Aktiv = true; }
									if (fName == "VOIP") { komdaten["VOIP"].Komwert = paramVal; komdaten["VOIP"].Aktiv = true; }
									if (fName == "HOMEPAGE") { komdaten["HOMEPAGE"].Komwert = paramVal; komdaten["HOMEPAGE"].Aktiv = true; }
									break;
								case FieldType.Bool:
									if ((bool)values[i].Value) { parmsval.Add("1"); } else { parmsval.Add("0"); }
									break;
							}
						}
					}

					// An empty number at this point means either none was given or the lookup
					// above found nothing, so a new address is inserted.
					if (customerNumber == "")
					{
						int knum = 0;
						Cmds.GetNextNumber(innerConnection, Cmds.TableAdressen, ref knum, 1);
						customerNumber = knum.ToString();

						// The generated key goes in at index 0 of both lists so the column and
						// value lists stay aligned.
						parms.Insert(0, ErpBinding.adressenKey.Name);
						parmsval.Insert(0, customerNumber);

						sqlInsertUpdate = String.Format("INSERT INTO {0} ({1}) VALUES ({2});",
							Cmds.TableAdressen, String.Join(",", parms.ToArray()), String.Join(",", parmsval.ToArray()));

						// In the insert branch all eleven communication rows are written whether
						// or not they are active, so entries without a value are also created for
						// the new customer.
						if (komdaten.Count > 0)
						{
							// knum is reused: it now holds the result for the communication table,
							// requested with komdaten.Count. The eleven keys count down from it,
							// so for knum 500 TEL1 gets 490 and HOMEPAGE gets 500.
							Cmds.GetNextNumber(innerConnection, Cmds.TableKomdaten, ref knum, komdaten.Count);
							komdaten["TEL1"].Komdaten_PK = knum - 10;
							komdaten["TEL2"].Komdaten_PK = knum - 9;
							komdaten["FAX1"].Komdaten_PK = knum - 8;
							komdaten["FAX2"].Komdaten_PK = knum - 7;
							komdaten["MOBIL1"].Komdaten_PK = knum - 6;
							komdaten["MOBIL2"].Komdaten_PK = knum - 5;
							komdaten["EMAIL1"].Komdaten_PK = knum - 4;
							komdaten["EMAIL2"].Komdaten_PK = knum - 3;
							komdaten["TELEX"].Komdaten_PK = knum - 2;
							komdaten["VOIP"].Komdaten_PK = knum - 1;
							komdaten["HOMEPAGE"].Komdaten_PK = knum;

							// All eleven INSERTs go into one string and run as a single command
							// after the address row has been written.
							sqlInsertUpdateKom = String.Format("INSERT INTO {0} ({1}) VALUES ({2});",
								Cmds.TableKomdaten, komdaten.FieldNames, komdaten.Values("TEL1", customerNumber));
							sqlInsertUpdateKom += String.Format("INSERT INTO {0} ({1}) VALUES ({2});",
								Cmds.TableKomdaten, komdaten.FieldNames, komdaten.Values("TEL2", customerNumber));
							sqlInsertUpdateKom += String.Format("INSERT INTO {0} ({1}) VALUES ({2});",
								Cmds.TableKomdaten, komdaten.FieldNames, komdaten.Values("FAX1", customerNumber));
							sqlInsertUpdateKom += String.Format("INSERT INTO {0} ({1}) VALUES ({2});",
								Cmds.TableKomdaten, komdaten.FieldNames, komdaten.Values("FAX2", customerNumber));
							sqlInsertUpdateKom += String.Format("INSERT INTO {0} ({1}) VALUES ({2});",
								Cmds.TableKomdaten, komdaten.FieldNames, komdaten.Values("MOBIL1", customerNumber));
							sqlInsertUpdateKom += String.Format("INSERT INTO {0} ({1}) VALUES ({2});",
								Cmds.TableKomdaten, komdaten.FieldNames, komdaten.Values("MOBIL2", customerNumber));
							sqlInsertUpdateKom += String.Format("INSERT INTO {0} ({1}) VALUES ({2});",
								Cmds.TableKomdaten, komdaten.FieldNames, komdaten.Values("EMAIL1", customerNumber));
							sqlInsertUpdateKom += String.Format("INSERT INTO {0} ({1}) VALUES ({2});",
								Cmds.TableKomdaten, komdaten.FieldNames, komdaten.Values("EMAIL2", customerNumber));
							sqlInsertUpdateKom += String.Format("INSERT INTO {0} ({1}) VALUES ({2});",
								Cmds.TableKomdaten, komdaten.FieldNames, komdaten.Values("TELEX", customerNumber));
							sqlInsertUpdateKom += String.Format("INSERT INTO {0} ({1}) VALUES ({2});",
								Cmds.TableKomdaten, komdaten.FieldNames, komdaten.Values("VOIP", customerNumber));
							sqlInsertUpdateKom += String.Format("INSERT INTO {0} ({1}) VALUES ({2});",
								Cmds.TableKomdaten, komdaten.FieldNames, komdaten.Values("HOMEPAGE", customerNumber));
						}

						msgInfo = Cmds.msgDataExportInsertInfo;
					}
					else
					{
						// Only active entries get an UPDATE, matched by the address foreign key
						// and the Herkunft tag. A communication row that does not already exist
						// for this customer is therefore not created on update.
						string safeCustomerNumber = MySqlHelper.EscapeString(customerNumber);

						// Builds "name=value" pairs from the aligned lists, e.g. Name1='Meier' or
						// Telefon1=null.
						for (int i = 0; i < parms.Count; i++)
						{ parmsupdate.Add(String.Format("{0}={1}", parms[i], parmsval[i])); }

						sqlInsertUpdate = String.Format("UPDATE {0} SET {1} WHERE {2}='{3}';",
							Cmds.TableAdressen, String.Join(",", parmsupdate.ToArray()), ErpBinding.adressenKey.Name, safeCustomerNumber);

						if (komdaten.Count > 0)
						{
							sqlInsertUpdateKom = "";
							if (komdaten["TEL1"].Aktiv)
							{ sqlInsertUpdateKom += String.Format("UPDATE {0} SET {1} WHERE {2}='{3}' AND {4}='{5}';", Cmds.TableKomdaten, String.Format("{0}='{1}'", "Komwert", komdaten["TEL1"].Komwert), ErpBinding.adressenKeyFK.Name, safeCustomerNumber, "Herkunft", "TEL1"); }
							if (komdaten["TEL2"].Aktiv)
							{ sqlInsertUpdateKom += String.Format("UPDATE {0} SET {1} WHERE {2}='{3}' AND {4}='{5}';", Cmds.TableKomdaten, String.Format("{0}='{1}'", "Komwert", komdaten["TEL2"].Komwert), ErpBinding.adressenKeyFK.Name, safeCustomerNumber, "Herkunft", "TEL2"); }
							if (komdaten["FAX1"].Aktiv)
							{ sqlInsertUpdateKom += String.Format("UPDATE {0} SET {1} WHERE {2}='{3}' AND {4}='{5}';", Cmds.TableKomdaten, String.Format("{0}='{1}'", "Komwert", komdaten["FAX1"].Komwert), ErpBinding.adressenKeyFK.Name, safeCustomerNumber, "Herkunft", "FAX1"); }
							if (komdaten["FAX2"].Aktiv)
							{ sqlInsertUpdateKom += String.Format("UPDATE {0} SET {1} WHERE {2}='{3}' AND {4}='{5}';", Cmds.TableKomdaten, String.Format("{0}='{1}'", "Komwert", komdaten["FAX2"].Komwert), ErpBinding.adressenKeyFK.Name, safeCustomerNumber, "Herkunft", "FAX2"); }
							if (komdaten["MOBIL1"].Aktiv)
							{ sqlInsertUpdateKom += String.Format("UPDATE {0} SET {1} WHERE {2}='{3}' AND {4}='{5}';", Cmds.TableKomdaten, String.Format("{0}='{1}'", "Komwert", komdaten["MOBIL1"].Komwert), ErpBinding.adressenKeyFK.Name, safeCustomerNumber, "Herkunft", "MOBIL1"); }
							if (komdaten["MOBIL2"].Aktiv)
							{ sqlInsertUpdateKom += String.Format("UPDATE {0} SET {1} WHERE {2}='{3}' AND {4}='{5}';", Cmds.TableKomdaten, String.Format("{0}='{1}'", "Komwert", komdaten["MOBIL2"].Komwert), ErpBinding.adressenKeyFK.Name, safeCustomerNumber, "Herkunft", "MOBIL2"); }
							if (komdaten["EMAIL1"].Aktiv)
							{ sqlInsertUpdateKom += String.Format("UPDATE {0} SET {1} WHERE {2}='{3}' AND {4}='{5}';", Cmds.TableKomdaten, String.Format("{0}='{1}'", "Komwert", komdaten["EMAIL1"].Komwert), ErpBinding.adressenKeyFK.Name, safeCustomerNumber, "Herkunft", "EMAIL1"); }
							if (komdaten["EMAIL2"].Aktiv)
							{ sqlInsertUpdateKom += String.Format("UPDATE {0} SET {1} WHERE {2}='{3}' AND {4}='{5}';", Cmds.TableKomdaten, String.Format("{0}='{1}'", "Komwert", komdaten["EMAIL2"].Komwert), ErpBinding.adressenKeyFK.Name, safeCustomerNumber, "Herkunft", "EMAIL2"); }
							if (komdaten["TELEX"].Aktiv)
							{ sqlInsertUpdateKom += String.Format("UPDATE {0} SET {1} WHERE {2}='{3}' AND {4}='{5}';", Cmds.TableKomdaten, String.Format("{0}='{1}'", "Komwert", komdaten["TELEX"].Komwert), ErpBinding.adressenKeyFK.Name, safeCustomerNumber, "Herkunft", "TELEX"); }
							if (komdaten["VOIP"].Aktiv)
							{ sqlInsertUpdateKom += String.Format("UPDATE {0} SET {1} WHERE {2}='{3}' AND {4}='{5}';", Cmds.TableKomdaten, String.Format("{0}='{1}'", "Komwert", komdaten["VOIP"].Komwert), ErpBinding.adressenKeyFK.Name, safeCustomerNumber, "Herkunft", "VOIP"); }
							if (komdaten["HOMEPAGE"].Aktiv)
							{ sqlInsertUpdateKom += String.Format("UPDATE {0} SET {1} WHERE {2}='{3}' AND {4}='{5}';", Cmds.TableKomdaten, String.Format("{0}='{1}'", "Komwert", komdaten["HOMEPAGE"].Komwert), ErpBinding.adressenKeyFK.Name, safeCustomerNumber, "Herkunft", "HOMEPAGE"); }
						}
						msgInfo = Cmds.msgDataExportUpdateInfo;
					}

					// The address statement decides the result: true only if at least one row was
					// inserted or changed.
					result = new MySqlCommand(sqlInsertUpdate, innerConnection).ExecuteNonQuery() > 0;
					if (komdaten.Count > 0)
					{
						if (sqlInsertUpdateKom != "")
						{
							// A failure in the communication statements only turns the result to
							// false. The address row written above stays in place, and no error
							// message is shown for this part.
							try { new MySqlCommand(sqlInsertUpdateKom, innerConnection).ExecuteNonQuery(); }
							catch (Exception) { result = false; }
						}
					}
				}

				// Only SaveErpisObendrauf, which also asked for confirmation up front, reports the
				// outcome to the user. The four other known modes return silently.
				switch (mode)
				{
					case TransferMode.SaveErpisObendrauf:
						if (result)
						{ MessageBox.Show(String.Format(Cmds.msgDataExportInfo, customerNumber, msgInfo), Cmds.msgInfo, MessageBoxButtons.OK, MessageBoxIcon.Information); }
						else
						{ MessageBox.Show(String.Format(Cmds.msgDataExportError, customerNumber), Cmds.msgWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning); }
						break;
					case TransferMode.UpdateAdressstamm:
					case TransferMode.UpdateAdresskontakte:
					case TransferMode.InsertAdressstamm:
					case TransferMode.InsertAdresskontakte:
						break;
					default:
						// Both writes have already run when this is reached. The throw is then
						// caught below and reported as an export error.
						throw new Exception("Falscher Wert für TransferMode");
				}

				return result;
			}
			catch (Exception ex)
			{
				// The export-error text is used as a format string with {0} as the customer number
				// and {1} as the exception message. The same text is shown and then thrown again.
				MessageBox.Show(String.Format(Cmds.msgDataExportError + "\n\n{1}", customerNumber, ex.Message), Cmds.msgError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				throw new Exception(String.Format(Cmds.msgDataExportError + "\n\n{1}", customerNumber, ex.Message));
			}

		}
		public bool UpdateOrInsertCustomer(ref string mainCustomerNumber, IFieldValue[] mainValues, ref string subCustomerNumber, IFieldValue[] subValues, TransferMode mode)
		{
			throw new NotSupportedException();
		}
		public void CreateReceipt(string customerNumber)
		{ return; }
		/// <summary>
		/// Returns the key values of the rows the user's query selects. It returns null when the
		/// connection check fails, the query form is cancelled or no row matches.
		/// </summary>
		public string[] QueryCustomers()
		{
			string sql = "";

			if (!Cmds.CheckAll(Cmds.connectionInfo))
			{ return null; }

			// The SQL text comes from the query form through ref and is run as given. Its result
			// must contain the address key column, or reading reader[key] throws.
			if (!FormQueryCustomers.ShowQueryCustomers(ref sql))
			{ return null; }

			string key = ErpBinding.adressenKey.Name;
			List<string> result = new List<string>();

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				using (MySqlConnection innerConnection = new MySqlConnection(Cmds.connectionInfo))
				{
					innerConnection.Open();
					// Raises the session's network read and write timeouts before the query runs.
					new MySqlCommand("set net_write_timeout=99999; set net_read_timeout=99999", innerConnection).ExecuteNonQuery();
					using (MySqlDataReader reader = new MySqlCommand(sql, innerConnection).ExecuteReader())
					{
						while (reader.Read())
						{ result.Add(reader[key].ToString()); }
						reader.Close();
					}
				}

				// An empty result shows an information box and yields null instead of an empty
				// array.
				if (result.Count == 0)
				{
					MessageBox.Show(Cmds.msgDataSelectEmpty, Cmds.msgInfo, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return null;
				}

				return result.ToArray();
			}
			catch (Exception ex)
			{
				MessageBox.Show(String.Format(Cmds.msgDataSelectError + "\n\n{0}", ex.Message), Cmds.msgError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				throw new Exception(String.Format(Cmds.msgDataSelectError + "\n\n{0}", ex.Message));
			}
		}
		/// <summary>
		/// Indexes 1 and 3 open registration, and 2 and 4 open the about form only after the
		/// registration check passes. Any other index does nothing.
		/// </summary>
		public void ExecuteCustomCommand(int commandIndex)
		{
			switch (commandIndex)
			{
				case 1:
				case 3:
					FormRegister.ShowRegister("?");
					break;
				case 2:
				case 4:
					if (FormRegister.CheckRegister())
					{ FormAbout.ShowAbout(); }
					break;
			}
		}
		#region IDisposable Support
		public void Dispose()
		{ }
		#endregion
	}
	/// <summary>
	/// Immutable field description. When only caption and name are given, the field is a non-system
	/// string field.
	/// </summary>
	public class FieldMetaInformation : IFieldMetaInformation
	{
		public string Caption { get; private set; }
		public string Name { get; private set; }
		public FieldType Type { get; private set; }
		public bool IsSystem { get; private set; }

		public FieldMetaInformation(string caption, string name, FieldType type = FieldType.String, bool isSystem = false)
		{
			Caption = caption;
			Name = name;
			IsSystem = isSystem;
			Type = type;
		}
	}
}
