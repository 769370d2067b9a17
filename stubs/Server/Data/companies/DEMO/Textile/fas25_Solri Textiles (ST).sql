-- Solri Textiles, financial year 2025-26.
INSERT INTO Company VALUES ('ST', 'Solri Textiles', 'DEMO', 639105804000000000, 1, 1, '12 Ring Road, Surat, Gujarat 395002', '24ABCDE1234F1Z5', 'ABCDE1234F', 'accounts@solritextiles.example', '9825000000', 'Gujarat', 'State Bank', '00112233445', 'SBIN0000123', 'Ring Road', 'WST', '1');

INSERT INTO Party VALUES
 ('P001', 'Asha Fabrics', '5 Textile Market, Surat', 'Surat', '395002', 'Gujarat', '9811111111', 'asha@fabrics.example', 'Asha Shah', '24AAAAA1111A1Z1', 'TIN001', 'D', 20000, 'Retail', 'Ring Road', 'Kiran'),
 ('P003', 'Chetan Silk Mills', 'Plot 7 GIDC, Sachin', 'Surat', '394230', 'Gujarat', '9833333333', 'chetan@silk.example', 'Chetan Patel', '24CCCCC3333C1Z3', 'TIN003', 'C', 0, 'Mills', 'Sachin', 'Ramesh');

INSERT INTO Invoice VALUES
 ('SAL', 'SA', '61', '2026-02-14 00:00:00', 'P001', 'P001', 'Solri Textiles', 'Mahesh Broker', '9855555555', 200, 19047.62, 2.5, 476.19, 2.5, 476.19, 0, 0, 0, 0, 20000, 0, 0, 0, 20000, 30, '2026-03-16 00:00:00', '1899-12-30 00:00:00', 'N', 'LR61', '2026-02-15 00:00:00', 'Fast Transport', '2026-02-14 00:00:00', 'EWB61'),
 ('PUR', 'PU', '41', '2025-11-02 00:00:00', 'P003', 'P003', 'Solri Textiles', '', '', 250, 25000, 2.5, 625, 2.5, 625, 0, 0, 0, 0, 26250, 26250, 0, 0, 0, 30, '2025-12-02 00:00:00', '2025-11-30 00:00:00', 'Y', 'LR41', '2025-11-02 00:00:00', 'Fast Transport', '2025-11-02 00:00:00', 'EWB41');

INSERT INTO InvoiceItem VALUES
 ('61', 'SA', 'P001', '2026-02-14 00:00:00', 'IS', 'SALSA', 1, 'Q01', 'Cotton Poplin 58in', 'White, 120 GSM', '5208', 4, 200, 200, 95.24, 5, 19047.62),
 ('41', 'PU', 'P003', '2025-11-02 00:00:00', 'RP', 'PURPU', 1, 'Q02', 'Rayon Slub', 'Greige', '5516', 5, 250, 250, 100, 5, 25000);

INSERT INTO Items VALUES
 ('Q01', 'Cotton Poplin 58in', 'F', 'Q', 0, 0),
 ('Q02', 'Rayon Slub', 'F', 'Q', 0, 0);

INSERT INTO Ledger VALUES
 ('SALSA', '2026-02-14 00:00:00', '61', 'SA', 'P001', 'P001', 'D', 20000, 'Sale bill 61', ''),
 ('PURPU', '2025-11-02 00:00:00', '41', 'PU', 'P003', 'P003', 'C', 26250, 'Purchase bill 41', ''),
 ('BNKPMT', '2025-11-30 00:00:00', '5', 'BK', 'P003', '3602', 'D', 26250, 'Paid by cheque', '117950');

INSERT INTO DayBook VALUES
 ('SA', 'Sales', '', '01', '', '', '', ''),
 ('PU', 'Purchase', '', '02', '', '', '', '');
