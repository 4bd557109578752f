-- Schema and seed data of the work-in-progress database; the SQL Server stand-in in stubs/SqlServer loads it at start.
CREATE TABLE Customers (Id INT PRIMARY KEY, Name NVARCHAR(100) NOT NULL);
CREATE TABLE WorkTypes (Work_Id INT PRIMARY KEY, Work_Description NVARCHAR(100) NOT NULL);
CREATE TABLE WorkSubTypes (SubWorkType_Id INT PRIMARY KEY, WorkType_Id INT NOT NULL REFERENCES WorkTypes (Work_Id),
    SubWork_Name NVARCHAR(100) NOT NULL);
CREATE TABLE WorkInProgressRecords (Id INT PRIMARY KEY, CustomerId INT NOT NULL REFERENCES Customers (Id),
    WorkTypeId INT NOT NULL REFERENCES WorkTypes (Work_Id), SubWorkTypeId INT NOT NULL REFERENCES WorkSubTypes (SubWorkType_Id));
GO
-- The records with both their ids and the names that the data layer reads as Customer, WorkType and SubWorkType.
CREATE VIEW WorkInProgress AS
SELECT r.Id, r.CustomerId, r.WorkTypeId, r.SubWorkTypeId, c.Name AS Customer, t.Work_Description AS WorkType,
    s.SubWork_Name AS SubWorkType
FROM WorkInProgressRecords r INNER JOIN Customers c ON r.CustomerId = c.Id
    INNER JOIN WorkTypes t ON r.WorkTypeId = t.Work_Id INNER JOIN WorkSubTypes s ON r.SubWorkTypeId = s.SubWorkType_Id;
GO
INSERT INTO Customers VALUES (1, 'Acme Ltd'), (2, 'Bloggs & Sons'), (3, 'Carter Estates');
INSERT INTO WorkTypes VALUES (1, 'Plumbing'), (2, 'Electrical'), (3, 'Surveying');
INSERT INTO WorkSubTypes VALUES (1, 1, 'Leak repair'), (2, 1, 'Boiler fitting'), (3, 2, 'Rewiring'), (4, 2, 'Socket fitting');
INSERT INTO WorkInProgressRecords VALUES (1, 1, 1, 2), (2, 1, 2, 3), (3, 2, 1, 1);
