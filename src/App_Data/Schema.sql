-- Schema and seed data of the work-in-progress database; the SQL Server stand-in in stubs/SqlServer loads it at start.
CREATE TABLE Customers (Id INT PRIMARY KEY, Name NVARCHAR(100) NOT NULL);
CREATE TABLE WorkTypes (Work_Id INT PRIMARY KEY, Work_Description NVARCHAR(100) NOT NULL);
CREATE TABLE WorkSubTypes (SubWorkType_Id INT PRIMARY KEY, WorkType_Id INT NOT NULL REFERENCES WorkTypes (Work_Id),
    SubWork_Name NVARCHAR(100) NOT NULL);
CREATE TABLE WorkInProgress (Id INT PRIMARY KEY, CustomerId INT NOT NULL REFERENCES Customers (Id),
    WorkTypeId INT NOT NULL REFERENCES WorkTypes (Work_Id), SubWorkTypeId INT NOT NULL REFERENCES WorkSubTypes (SubWorkType_Id));
INSERT INTO Customers VALUES (1, 'Acme Ltd'), (2, 'Bloggs & Sons'), (3, 'Carter Estates');
INSERT INTO WorkTypes VALUES (1, 'Plumbing'), (2, 'Electrical'), (3, 'Surveying');
INSERT INTO WorkSubTypes VALUES (1, 1, 'Leak repair'), (2, 1, 'Boiler fitting'), (3, 2, 'Rewiring'), (4, 2, 'Socket fitting');
INSERT INTO WorkInProgress VALUES (1, 1, 1, 2), (2, 1, 2, 3), (3, 2, 1, 1);
