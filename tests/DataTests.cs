/*
 * Checks the data layer against fixed seed data: a lookup by id gives the record, or null for an
 * id with none, and a customer's work in progress gives a list that is empty for a customer with
 * none.
 */
using System.Linq;
using TestUltraWebGridDropDowns.BLL;
using TestUltraWebGridDropDowns.DAL;
using Xunit;

namespace TestUltraWebGridDropDowns.Tests
{
    // The business calls by id and by customer through the BLL, against the seeded database that start.sh serves.
    public class DataTests
    {
        [Fact]
        public void ARecordByIdOrNullWhenAbsent()
        {
            Assert.Equal("Bloggs & Sons", Customer.GetCustomer(2).Name);
            Assert.Equal("Electrical", WorkType.GetWorkType(2).WorkDescription);
            var record = WorkInProgress.GetWorkInProgress(3);
            // The record's customer, work type and subtype fields hold display names rather than
            // ids.
            Assert.Equal(new[] { "Bloggs & Sons", "Plumbing", "Leak repair" }, new[] { record.CustomerId, record.WorkTypeId, record.SubWorkTypeId });
            var subType = new DataAccess().GetWorkSubType(3);
            Assert.Equal(new object[] { 2, "Rewiring" }, new object[] { subType.WorkTypeId, subType.SubWorkName });

            Assert.Null(Customer.GetCustomer(99));
            Assert.Null(WorkType.GetWorkType(99));
            Assert.Null(WorkInProgress.GetWorkInProgress(99));
            Assert.Null(new DataAccess().GetWorkSubType(99));
        }

        [Fact]
        public void ACustomersWorkInProgressOrEmpty()
        {
            var records = WorkInProgress.GetAllWorkInProgressForCustomer(1);
            Assert.Equal(new[] { "1 Acme Ltd Plumbing Boiler fitting", "2 Acme Ltd Electrical Rewiring" },
                records.Select(r => r.Id + " " + r.CustomerId + " " + r.WorkTypeId + " " + r.SubWorkTypeId));
            // Customer 3 has no work in progress, and the result must be an empty list, not null,
            // as Assert.Empty throws on null.
            Assert.Empty(WorkInProgress.GetAllWorkInProgressForCustomer(3));
        }
    }
}
