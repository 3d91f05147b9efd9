-- Sample database for the code generator, the web example and the tests (MariaDB).
DROP DATABASE IF EXISTS shop;
CREATE DATABASE shop CHARACTER SET utf8mb4;
USE shop;

CREATE TABLE Customer (
  ID INT NOT NULL AUTO_INCREMENT COMMENT 'Customer number',
  Name VARCHAR(50) NOT NULL COMMENT 'Name',
  Email VARCHAR(100) NULL COMMENT 'E-mail address',
  Notes TEXT NULL COMMENT 'Notes',
  Credit DECIMAL(10,2) NOT NULL DEFAULT 0 COMMENT 'Credit limit',
  Visits INT NOT NULL DEFAULT 0 COMMENT 'Number of visits',
  JoinDate DATETIME NOT NULL COMMENT 'Date joined',
  Active TINYINT(1) NOT NULL DEFAULT 1 COMMENT 'Active customer',
  PRIMARY KEY (ID)
) COMMENT='Customers of the shop';

CREATE TABLE CustomerOrder (
  OrderID INT NOT NULL AUTO_INCREMENT COMMENT 'Order number',
  CustomerID INT NOT NULL COMMENT 'Customer who ordered',
  OrderDate DATETIME NOT NULL COMMENT 'Date of the order',
  Amount DECIMAL(10,2) NOT NULL DEFAULT 0 COMMENT 'Order amount',
  PRIMARY KEY (OrderID),
  CONSTRAINT FK_Order_Customer FOREIGN KEY (CustomerID) REFERENCES Customer (ID)
) COMMENT='Orders placed by customers';

CREATE TABLE Role (
  RoleID INT NOT NULL COMMENT 'Role number',
  RoleName VARCHAR(30) NOT NULL COMMENT 'Role name',
  PRIMARY KEY (RoleID)
) COMMENT='Customer roles';

CREATE TABLE CustomerRole (
  CustomerID INT NOT NULL COMMENT 'Customer',
  RoleID INT NOT NULL COMMENT 'Role',
  PRIMARY KEY (CustomerID, RoleID),
  CONSTRAINT FK_CustomerRole_Customer FOREIGN KEY (CustomerID) REFERENCES Customer (ID),
  CONSTRAINT FK_CustomerRole_Role FOREIGN KEY (RoleID) REFERENCES Role (RoleID)
) COMMENT='Roles of each customer';

CREATE VIEW CustomerOrderTotal AS
  SELECT c.ID AS CustomerID, c.Name AS Name, COALESCE(SUM(o.Amount), 0) AS Total
  FROM Customer c LEFT JOIN CustomerOrder o ON o.CustomerID = c.ID
  GROUP BY c.ID, c.Name;

DELIMITER //
CREATE PROCEDURE GetCustomerOrders(IN pCustomerID INT, OUT pCount INT)
BEGIN
  SELECT COUNT(*) INTO pCount FROM CustomerOrder WHERE CustomerID = pCustomerID;
  SELECT * FROM CustomerOrder WHERE CustomerID = pCustomerID ORDER BY OrderDate;
END //
DELIMITER ;

INSERT INTO Role (RoleID, RoleName) VALUES (1, 'Retail'), (2, 'Wholesale'), (3, 'Staff');

INSERT INTO Customer (Name, Email, Notes, Credit, Visits, JoinDate, Active) VALUES
('Alice Brown', 'alice@example.com', 'Prefers e-mail', 500.00, 12, '2024-01-05 09:30:00', 1),
('Bob Smith', 'bob@example.com', NULL, 250.00, 3, '2024-01-20 14:00:00', 1),
('Carol White', 'carol@example.com', 'Wholesale buyer', 5000.00, 40, '2024-02-02 10:15:00', 1),
('David Green', NULL, NULL, 0.00, 0, '2024-02-14 16:45:00', 0),
('Emma Black', 'emma@example.com', NULL, 120.00, 5, '2024-03-01 08:00:00', 1),
('Frank Moore', 'frank@example.com', 'Staff member', 1000.00, 60, '2024-03-11 11:20:00', 1),
('Grace Hall', 'grace@example.com', NULL, 300.00, 7, '2024-03-28 13:05:00', 1),
('Henry King', NULL, 'Call before delivery', 80.00, 2, '2024-04-09 17:30:00', 1),
('Irene Scott', 'irene@example.com', NULL, 650.00, 15, '2024-04-22 09:10:00', 1),
('Jack Young', 'jack@example.com', NULL, 0.00, 1, '2024-05-03 12:00:00', 0),
('Karen Adams', 'karen@example.com', 'Birthday in May', 420.00, 9, '2024-05-17 15:40:00', 1),
('Leo Baker', NULL, NULL, 75.50, 4, '2024-06-01 10:00:00', 1),
('Mia Clark', 'mia@example.com', NULL, 980.00, 22, '2024-06-19 14:25:00', 1),
('Nick Lewis', 'nick@example.com', NULL, 15.00, 1, '2024-07-04 09:00:00', 1),
('Olivia Hill', 'olivia@example.com', 'Wholesale buyer', 7200.00, 55, '2024-07-21 11:11:00', 1),
('Paul Wright', NULL, NULL, 210.00, 6, '2024-08-08 16:00:00', 0),
('Queen Lopez', 'queen@example.com', NULL, 330.00, 8, '2024-08-30 10:30:00', 1),
('Rose Allen', 'rose@example.com', NULL, 45.00, 2, '2024-09-12 13:45:00', 1),
('Sam Turner', 'sam@example.com', 'Staff member', 1500.00, 70, '2024-09-29 08:20:00', 1),
('Tina Walker', NULL, NULL, 95.00, 3, '2024-10-15 17:05:00', 1),
('Uma Perez', 'uma@example.com', NULL, 560.00, 11, '2024-11-02 12:40:00', 1),
('Victor Hughes', 'victor@example.com', NULL, 0.00, 0, '2024-11-25 09:55:00', 0),
('Wendy Price', 'wendy@example.com', NULL, 730.00, 18, '2024-12-10 14:10:00', 1),
('Xavier Reed', NULL, 'Pays cash', 60.00, 2, '2025-01-06 10:05:00', 1),
('Yara Cook', 'yara@example.com', NULL, 410.00, 10, '2025-01-28 15:15:00', 1);

INSERT INTO CustomerOrder (CustomerID, OrderDate, Amount) VALUES
(1, '2024-02-01 10:00:00', 120.50), (1, '2024-03-15 11:00:00', 80.00), (3, '2024-02-10 09:00:00', 2300.00),
(5, '2024-03-05 16:00:00', 45.90), (6, '2024-04-01 12:00:00', 310.00), (15, '2024-08-02 10:30:00', 5100.00);

INSERT INTO CustomerRole (CustomerID, RoleID) VALUES (1, 1), (3, 2), (6, 3), (15, 2), (19, 3);

CREATE USER IF NOT EXISTS 'codegen'@'localhost' IDENTIFIED BY 'codegen';
CREATE USER IF NOT EXISTS 'codegen'@'127.0.0.1' IDENTIFIED BY 'codegen';
GRANT ALL PRIVILEGES ON *.* TO 'codegen'@'localhost';
GRANT ALL PRIVILEGES ON *.* TO 'codegen'@'127.0.0.1';
FLUSH PRIVILEGES;
