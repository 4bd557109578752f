/*
 * Runs every database query for the entity classes with ADO.NET against SQL Server. Each method
 * opens a fresh SqlConnection from ConString, executes a text command, and passes the reader to
 * the matching static FromReader helper on the entity class before the using block ends. List
 * methods return every mapped row, or an empty list when none match. Single-row methods map the
 * first row or return null when the query yields nothing. The work-in-progress queries join four
 * tables, so their rows carry display names instead of foreign-key numbers.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;
using TestUltraWebGridDropDowns.BLL;

namespace TestUltraWebGridDropDowns.DAL
{
    public class DataAccess
    {
        private string _conString;

        /// <summary>
        /// Looks up the connection string named DBConnection in the web configuration; if that
        /// entry is missing the indexer yields null and the ToString call throws, so construction
        /// itself fails.
        /// </summary>
        public DataAccess()
        {
            ConString = WebConfigurationManager.ConnectionStrings["DBConnection"].ToString();
        }

        /// <summary>
        /// The public setter lets a caller point later queries at a different database after
        /// construction; each method reads it only when it creates its connection.
        /// </summary>
        public string ConString
        {
            get{ return _conString; }
            set{ _conString = value; }
        }

        /// <summary>
        /// The list is fully built inside the using block because disposing the connection on
        /// return closes it, and after that the reader can no longer be read. CloseConnection also
        /// ties the connection's closing to the reader's.
        /// </summary>
        public List<Customer> GetAllCustomers()
        {
            using (var connection = new SqlConnection(ConString))
            {
                var cmd = new SqlCommand("SELECT * FROM Customers", connection) { CommandType = CommandType.Text };
                connection.Open();
                var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                return Customer.GetCustomerListFromReader(reader);
            }
        }

        /// <summary>
        /// Id goes in as a parameter whose SQL type is inferred from the int. Only the first row is
        /// mapped; no match returns null rather than throwing.
        /// </summary>
        public Customer GetCustomer(int id)
        {
            using (var connection = new SqlConnection(ConString))
            {
                var cmd = new SqlCommand("SELECT * FROM Customers WHERE Id=@Id", connection) { CommandType = CommandType.Text };
                cmd.Parameters.AddWithValue("@Id", id);
                connection.Open();
                var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                return reader.Read() ? Customer.GetCustomerFromReader(reader) : null;
            }
        }

        public List<WorkType> GetWorkTypes()
        {
            using (var connection = new SqlConnection(ConString))
            {
                var cmd = new SqlCommand("SELECT * FROM WorkTypes", connection) { CommandType = CommandType.Text };
                connection.Open();
                var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                return WorkType.GetWorkTypeListFromReader(reader);
            }

        }

        /// <summary>
        /// Returns null when no row has the given Work_Id.
        /// </summary>
        public WorkType GetWorkType(int workTypeId)
        {
            using (var connection = new SqlConnection(ConString))
            {
                var cmd = new SqlCommand("SELECT * FROM WorkTypes WHERE Work_Id=@WorkId", connection) { CommandType = CommandType.Text };
                cmd.Parameters.AddWithValue("@WorkId", workTypeId);
                connection.Open();
                var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                return reader.Read() ? WorkType.GetWorkTypeFromReader(reader) : null;
            }
        }

        /// <summary>
        /// Filters by parent work type through WorkType_Id; an id with no sub-types gives an empty
        /// list.
        /// </summary>
        public List<WorkSubType> GetWorkSubTypes(int workType)
        {
            using (var connection = new SqlConnection(ConString))
            {
                var cmd = new SqlCommand("SELECT * FROM WorkSubTypes WHERE WorkType_Id=@WorkTypeId", connection) { CommandType = CommandType.Text };
                cmd.Parameters.AddWithValue("@WorkTypeId", workType);
                connection.Open();
                var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                return WorkSubType.GetSubWorkTypeListFromReader(reader);
            }
        }

        /// <summary>
        /// Looks up a single sub-type by its own SubWorkType_Id, returning null when it is absent.
        /// </summary>
        public WorkSubType GetWorkSubType(int id)
        {
            using (var connection = new SqlConnection(ConString))
            {
                var cmd = new SqlCommand("SELECT * FROM WorkSubTypes WHERE SubWorkType_Id=@SubWorkTypeId", connection) { CommandType = CommandType.Text };
                cmd.Parameters.AddWithValue("@SubWorkTypeId", id);
                connection.Open();
                var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                return reader.Read() ? WorkSubType.GetSubWorkTypeFromReader(reader) : null;
            }
        }

        /// <summary>
        /// The INNER JOINs keep only work-in-progress rows whose customer, work type and sub-type
        /// all exist; a row with any unmatched id is left out of the result. The aliases Customer,
        /// WorkType and SubWorkType are the column names GetWorkInProgressFromReader reads, so
        /// renaming them breaks the mapping.
        /// </summary>
        public List<WorkInProgress> GetAllWorkInProgress()
        {
            using (var connection = new SqlConnection(ConString))
            {
                var cmd = new SqlCommand("SELECT WorkInProgress.Id,Customers.Name AS Customer,WorkTypes.Work_Description AS"
                                         + " WorkType,WorkSubTypes.SubWork_Name AS SubWorkType FROM WorkInProgress INNER"
                                         + " JOIN Customers ON WorkInProgress.CustomerId=Customers.Id INNER JOIN WorkTypes"
                                         +" ON WorkInProgress.WorkTypeId=WorkTypes.Work_Id INNER JOIN WorkSubtypes ON"
                                         +" WorkInProgress.SubWorkTypeId=WorkSubtypes.SubWorkType_Id", connection) { CommandType = CommandType.Text };
                connection.Open();
                var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                return WorkInProgress.GetWorkInProgressListFromReader(reader);

            }
        }

        public List<WorkInProgress> GetAllWorkInProgressForCustomer(int customerId)
        {
            using (var connection = new SqlConnection(ConString))
            {
                // The same joins as GetAllWorkInProgress give the columns Customer, WorkType and
                // SubWorkType that the reader mapping looks up.
                var cmd = new SqlCommand("SELECT WorkInProgress.Id,Customers.Name AS Customer,WorkTypes.Work_Description AS"
                                         + " WorkType,WorkSubTypes.SubWork_Name AS SubWorkType FROM WorkInProgress INNER"
                                         + " JOIN Customers ON WorkInProgress.CustomerId=Customers.Id INNER JOIN WorkTypes"
                                         +" ON WorkInProgress.WorkTypeId=WorkTypes.Work_Id INNER JOIN WorkSubtypes ON"
                                         +" WorkInProgress.SubWorkTypeId=WorkSubtypes.SubWorkType_Id"
                                         + " WHERE WorkInProgress.CustomerId=@CustomerId", connection) { CommandType = CommandType.Text };
                // The filter applies to WorkInProgress.CustomerId, the numeric key, before the
                // join output is mapped.
                cmd.Parameters.AddWithValue("@CustomerId", customerId);
                connection.Open();
                var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                return WorkInProgress.GetWorkInProgressListFromReader(reader);
            }
        }

        public WorkInProgress GetWorkInProgress(int id)
        {
            using (var connection = new SqlConnection(ConString))
            {
                // The same joins give the aliased column names Customer, WorkType and SubWorkType
                // that the reader method expects.
                var cmd = new SqlCommand("SELECT WorkInProgress.Id,Customers.Name AS Customer,WorkTypes.Work_Description AS"
                                         + " WorkType,WorkSubTypes.SubWork_Name AS SubWorkType FROM WorkInProgress INNER"
                                         + " JOIN Customers ON WorkInProgress.CustomerId=Customers.Id INNER JOIN WorkTypes"
                                         +" ON WorkInProgress.WorkTypeId=WorkTypes.Work_Id INNER JOIN WorkSubtypes ON"
                                         +" WorkInProgress.SubWorkTypeId=WorkSubtypes.SubWorkType_Id"
                                         + " WHERE WorkInProgress.Id=@Id", connection) { CommandType = CommandType.Text };
                cmd.Parameters.AddWithValue("@Id", id);
                connection.Open();
                var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                // The Id filter selects one row; the result is null when the id is missing or when
                // the joins drop the row because a linked row is absent.
                return reader.Read() ? WorkInProgress.GetWorkInProgressFromReader(reader) : null;
            }
        }

    }
}
