-- Sample data: store 1 with its count lists and three count documents.

INSERT INTO LanguageFormat VALUES
	(1, 'en-US', 'dd MMM yyyy HH:mm', '#,##0.00'),
	(2, 'th-TH', 'dd/MM/yyyy', '#,##0.000');

INSERT INTO Staffs VALUES (1, 'Somchai', 'Jaidee'), (2, 'Anna', 'Smith'), (3, 'มาลี', 'ศรีสุข');

INSERT INTO DocumentType VALUES
	(1, 1, 1, 'DC'), (1, 1, 2, 'นด'),
	(2, 1, 1, 'WC'), (2, 1, 2, 'นส'),
	(3, 1, 1, 'MC'), (3, 1, 2, 'นม');

INSERT INTO Units VALUES (1, 'kg'), (2, 'pcs'), (3, 'ขวด');

INSERT INTO Materials VALUES
	(1, 'M001', 'Sugar'), (2, 'M002', 'Milk'), (3, 'M003', 'น้ำปลา'), (4, 'M004', 'Coffee beans');

INSERT INTO StockCountMaterial VALUES
	(1, 1, 2, 2), (1, 1, 1, 1),
	(1, 2, 1, 1), (1, 2, 2, 2), (1, 2, 3, 3),
	(1, 3, 1, 1), (1, 3, 2, 2), (1, 3, 3, 3), (1, 3, 4, 1);

-- 1: approved daily count; 2: draft weekly count; 3: approved monthly count.
INSERT INTO Document VALUES
	(1, 1, 1, 2, 26, 12, 37, '2026-12-01 08:30:00', '2026-12-01 18:00:00', 'Morning count', 1, 2, 3, NULL),
	(2, 1, 2, 1, 26, 12, 5, '2026-12-07 09:00:00', NULL, NULL, 2, NULL, NULL, NULL),
	(3, 1, 3, 2, 26, 11, 1, '2026-11-30 20:00:00', '2026-12-02 10:15:00', 'สิ้นเดือน', 3, 3, 1, NULL);

INSERT INTO DocDetail VALUES
	(1, 1, 2, 0, 2, 5, 4), (1, 1, 1, 0, 1, 10, 11),
	(1, 1, 2, 1, 2, 5, 5), (1, 1, 1, 1, 1, 10, 12),
	(2, 1, 1, 0, 1, 20, 17), (2, 1, 3, 0, 3, 1.5, 2.25),
	(3, 1, 1, 1, 1, 1250, 1248), (3, 1, 2, 1, 2, 12, 11.5), (3, 1, 3, 1, 3, 4, 6), (3, 1, 4, 1, 1, 2.5, 2.5);
