-- The tables that the stock count report page reads.

CREATE TABLE LanguageFormat (
	LangID INT NOT NULL PRIMARY KEY,
	CultureString VARCHAR(20) NOT NULL,
	DateFormat VARCHAR(30) NOT NULL,
	MaterialQtyFormat VARCHAR(30) NOT NULL
);

CREATE TABLE Staffs (
	StaffID INT NOT NULL PRIMARY KEY,
	StaffFirstName VARCHAR(50),
	StaffLastName VARCHAR(50)
);

-- DocumentTypeID: 1 daily, 2 weekly, 3 monthly stock count.
CREATE TABLE DocumentType (
	DocumentTypeID INT NOT NULL,
	ShopID INT NOT NULL,
	LangID INT NOT NULL,
	DocumentTypeHeader VARCHAR(20),
	PRIMARY KEY (DocumentTypeID, ShopID, LangID)
);

-- DocumentStatus 2 is approved.
CREATE TABLE Document (
	DocumentID INT NOT NULL,
	ShopID INT NOT NULL,
	DocumentTypeID INT NOT NULL,
	DocumentStatus INT NOT NULL,
	DocumentYear INT,
	DocumentMonth INT,
	DocumentNumber INT,
	InsertDate DATETIME,
	ApproveDate DATETIME,
	Remark VARCHAR(255),
	InputBy INT,
	UpdateBy INT,
	ApproveBy INT,
	VoidBy INT,
	PRIMARY KEY (DocumentID, ShopID)
);

CREATE TABLE Units (
	UnitID INT NOT NULL PRIMARY KEY,
	UnitName VARCHAR(50) NOT NULL
);

CREATE TABLE Materials (
	MaterialID INT NOT NULL PRIMARY KEY,
	MaterialCode VARCHAR(20) NOT NULL,
	MaterialName VARCHAR(100) NOT NULL
);

-- The materials that a store counts, and their count unit. StockType: 1 daily, 2 weekly, 3 monthly.
CREATE TABLE StockCountMaterial (
	ShopID INT NOT NULL,
	StockType INT NOT NULL,
	MaterialID INT NOT NULL,
	UnitID INT NOT NULL,
	PRIMARY KEY (ShopID, StockType, MaterialID)
);

-- The lines of a count document: draft lines (IsApproved 0) and, once approved, approved lines (1).
CREATE TABLE DocDetail (
	DocumentID INT NOT NULL,
	ShopID INT NOT NULL,
	MaterialID INT NOT NULL,
	IsApproved TINYINT NOT NULL,
	UnitID INT NOT NULL,
	BalanceAmount DECIMAL(18, 4) NOT NULL,
	CountAmount DECIMAL(18, 4) NOT NULL,
	PRIMARY KEY (DocumentID, ShopID, MaterialID, IsApproved)
);
