using System;
using System.Configuration;
using System.Data;
using System.Text;
using Npgsql;

namespace RAUpdateManager.CodeUpdateLib
{
	public class CodeUpdateLib
	{
		public string errMessage = "";

		/// <summary>
		/// Inserts every row of the code table in fileName (a DataSet written with its schema, its
		/// table named after the code table) into the table of that name in the client's database,
		/// all or none. errMessage is "" after success, else the error's text.
		/// </summary>
		public void InsertRecordFromXML(string fileName)
		{
			errMessage = "";
			try
			{
				DataSet ds = new DataSet();
				ds.ReadXml(fileName, XmlReadMode.ReadSchema);
				using (NpgsqlConnection conn = new NpgsqlConnection(ConfigurationManager.AppSettings["DBConnection"]))
				{
					conn.Open();
					using (NpgsqlTransaction trans = conn.BeginTransaction())
					{
						foreach (DataTable table in ds.Tables)
						{
							StringBuilder names = new StringBuilder();
							StringBuilder values = new StringBuilder();
							for (int i = 0; i < table.Columns.Count; i++)
							{
								names.Append(i == 0 ? "" : ", ").Append(Quote(table.Columns[i].ColumnName));
								values.Append(i == 0 ? "@p" : ", @p").Append(i);
							}
							string sql = "INSERT INTO " + Quote(table.TableName) + " (" + names + ") VALUES (" + values + ")";
							foreach (DataRow row in table.Rows)
							{
								using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn, trans))
								{
									for (int i = 0; i < table.Columns.Count; i++)
										cmd.Parameters.AddWithValue("p" + i, row[i]);
									cmd.ExecuteNonQuery();
								}
							}
						}
						trans.Commit();
					}
				}
			}
			catch (Exception ex)
			{
				errMessage = ex.Message;
			}
		}

		private static string Quote(string name)
		{
			return "\"" + name.Replace("\"", "\"\"") + "\"";
		}
	}
}
