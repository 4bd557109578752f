/*
 * Plain data classes for customers, work types, work sub-types and work-in-progress rows, each
 * with static lookups. Every static lookup builds a new DataAccess and forwards to one of its
 * query methods. DataAccess runs the SQL and hands the open SqlDataReader back to the FromReader
 * helpers here, which turn rows into objects. The single-row helpers map the reader's current row,
 * so they need a prior successful Read; the list helpers call Read themselves until the rows run
 * out.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TestUltraWebGridDropDowns.DAL;

namespace TestUltraWebGridDropDowns.BLL
{
    /// <summary>
    /// One row of the WorkTypes table; the parameterless constructor gives Id 0 and an empty
    /// description rather than null.
    /// </summary>
    public class WorkType
    {
        private int _workId;
        private string _workDescription;

        public WorkType(int workId, string workDescription)
        {
            WorkId = workId;
            WorkDescription = workDescription;
        }

        public WorkType()
        {
            WorkId = 0;
            WorkDescription = string.Empty;
        }

        public int WorkId
        {
            get{ return _workId; }
            set{ _workId = value; }
        }

        public string WorkDescription
        {
            get{ return _workDescription; }
            set{ _workDescription = value; }
        }

        /// <summary>
        /// Each call creates its own DataAccess, so the connection string is looked up again from
        /// configuration every time.
        /// </summary>
        public static List<WorkType> GetAllWorkTypes()
        {
            var dal = new DataAccess();
            return dal.GetWorkTypes();
        }

        public static WorkType GetWorkType(int id)
        {
            var dal = new DataAccess();
            return dal.GetWorkType(id);
        }

        /// <summary>
        /// Needs the reader already on a row. The (int) unboxing demands that Work_Id be exactly a
        /// SQL int; DBNull or another numeric type throws InvalidCastException. A NULL description
        /// becomes an empty string, since DBNull.ToString gives that.
        /// </summary>
        public static WorkType GetWorkTypeFromReader(SqlDataReader reader)
        {
            return new WorkType((int)reader["Work_Id"], reader["Work_Description"].ToString());
        }

        /// <summary>
        /// Starts from the reader's current position and reads to the end, so an empty result
        /// yields an empty list, never null; rows already consumed by an earlier Read are not
        /// included.
        /// </summary>
        public static List<WorkType> GetWorkTypeListFromReader(SqlDataReader reader)
        {
            var list = new List<WorkType>();
            while(reader.Read())
                list.Add(GetWorkTypeFromReader(reader));
            return list;
        }
    }

    /// <summary>
    /// One row of WorkSubTypes; WorkTypeId links it to its parent WorkType's Work_Id.
    /// </summary>
    public class WorkSubType
    {
        private int _subWorkTypeId;
        private int _workTypeId;
        private string _subWorkName;

        public WorkSubType(int id, int workTypeId, string name)
        {
            SubWorkTypeId = id;
            WorkTypeId = workTypeId;
            SubWorkName = name;
        }

        public WorkSubType()
        {
            SubWorkTypeId = 0;
            WorkTypeId = 0;
            SubWorkName = string.Empty;
        }

        public int SubWorkTypeId
        {
            get{ return _subWorkTypeId; }
            set{ _subWorkTypeId = value; }
        }

        public int WorkTypeId
        {
            get{ return _workTypeId; }
            set{ _workTypeId = value; }
        }

        public string SubWorkName
        {
            get{ return _subWorkName; }
            set{ _subWorkName = value; }
        }

        /// <summary>
        /// Gives only the sub-types whose WorkType_Id equals workId, e.g. workId 3 returns the rows
        /// with WorkType_Id 3, or an empty list if none match.
        /// </summary>
        public static List<WorkSubType> GetWorkSubTypes(int workId)
        {
            var dal = new DataAccess();
            return dal.GetWorkSubTypes(workId);
        }

        /// <summary>
        /// Both id columns are unboxed with (int), so each must be a non-null SQL int column.
        /// </summary>
        public static WorkSubType GetSubWorkTypeFromReader(SqlDataReader reader)
        {
            return new WorkSubType((int)reader["SubWorkType_Id"], (int)reader["WorkType_Id"], reader["SubWork_Name"].ToString());
        }

        public static List<WorkSubType> GetSubWorkTypeListFromReader(SqlDataReader reader)
        {
            var list = new List<WorkSubType>();

            while(reader.Read())
                list.Add(GetSubWorkTypeFromReader(reader));

            return list;
        }
    }

    public class Customer
    {
        private int _id;
        private string _name;

        public Customer(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public Customer()
        {
            Id = 0;
            Name = string.Empty;
        }

        public int Id
        {
            get{ return _id; }
            set{ _id = value; }
        }

        public string Name
        {
            get{ return _name; }
            set{ _name = value; }
        }

        public static List<Customer> GetAllCustomers()
        {
            var dal = new DataAccess();
            return dal.GetAllCustomers();
        }

        public static Customer GetCustomer(int id)
        {
            var dal = new DataAccess();
            return dal.GetCustomer(id);
        }

        /// <summary>
        /// Convert.ToInt32 accepts any numeric Id column type whose value fits in an int, unlike
        /// the strict (int) casts in the other classes.
        /// </summary>
        public static Customer GetCustomerFromReader(SqlDataReader reader)
        {
            return new Customer(Convert.ToInt32(reader["Id"]), reader["Name"].ToString());
        }

        public static List<Customer> GetCustomerListFromReader(SqlDataReader reader)
        {
            var list = new List<Customer>();
            while (reader.Read())
                list.Add(GetCustomerFromReader(reader));
            return list;
        }
    }

    /// <summary>
    /// A display row joined from WorkInProgress, Customers, WorkTypes and WorkSubTypes. Despite the
    /// Id suffix, DataAccess fills the three string properties with text: CustomerId holds the
    /// customer's Name, WorkTypeId the Work_Description and SubWorkTypeId the SubWork_Name.
    /// </summary>
    public class WorkInProgress
    {
        private int _id;
        private string _customerId;
        private string _workTypeId;
        private string _subWorkTypeId;

        public WorkInProgress(int id, string customer, string workType, string subWorkType)
        {
            Id = id;
            CustomerId = customer;
            WorkTypeId = workType;
            SubWorkTypeId = subWorkType;
        }

        public WorkInProgress()
        {
            Id = 0;
            CustomerId = string.Empty;
            WorkTypeId = string.Empty;
            SubWorkTypeId = string.Empty;
        }

        public int Id
        {
            get{ return _id; }
            set{ _id = value; }
        }

        public string CustomerId
        {
            get{ return _customerId; }
            set{ _customerId = value; }
        }

        public string WorkTypeId
        {
            get{ return _workTypeId; }
            set{ _workTypeId = value; }
        }

        public string SubWorkTypeId
        {
            get{ return _subWorkTypeId; }
            set{ _subWorkTypeId = value; }
        }

        public static List<WorkInProgress> GetAllWorkInProgress()
        {
            var dal = new DataAccess();
            return dal.GetAllWorkInProgress();
        }

        /// <summary>
        /// Filters on the WorkInProgress.CustomerId foreign key, so it takes the numeric customer
        /// id, not the name held in CustomerId.
        /// </summary>
        public static List<WorkInProgress> GetAllWorkInProgressForCustomer(int customerId)
        {
            var dal = new DataAccess();
            return dal.GetAllWorkInProgressForCustomer(customerId);
        }

        public static WorkInProgress GetWorkInProgress(int id)
        {
            var dal = new DataAccess();
            return dal.GetWorkInProgress(id);
        }

        /// <summary>
        /// Reads the aliased columns Customer, WorkType and SubWorkType, so it works only with
        /// queries that produce those aliases; Id must be a SQL int.
        /// </summary>
        public static WorkInProgress GetWorkInProgressFromReader(SqlDataReader reader)
        {
            return new WorkInProgress((int)reader["Id"], reader["Customer"].ToString(),
                                      reader["WorkType"].ToString(), reader["SubWorkType"].ToString());
        }

        public static List<WorkInProgress> GetWorkInProgressListFromReader(SqlDataReader reader)
        {
            var list = new List<WorkInProgress>();

            while (reader.Read())
                list.Add(GetWorkInProgressFromReader(reader));

            return list;
        }
    }
}
