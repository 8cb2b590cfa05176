/*
 * DataTable to JSON text (an array of row objects) and back, for the invoice lists that the
 * routes hand out and the local database takes in.
 */
using System.Data;
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.CommonBase.DataBase
{
    public static class DataTable_JSON
    {
        public static string DTToString(DataTable dt)
        {
            return JsonConvert.SerializeObject(dt);
        }

        /// <summary>
        /// The rows of json (an array of objects) as a table named tableName; columns follow the
        /// first row's fields.
        /// </summary>
        public static DataTable JsonToDT(string tableName, string json)
        {
            DataTable dt = JsonConvert.DeserializeObject<DataTable>(string.IsNullOrEmpty(json) ? "[]" : json) ?? new DataTable();
            dt.TableName = tableName;
            return dt;
        }
    }
}
