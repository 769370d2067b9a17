-- Solri Textiles, financial year 2026-27, as the accounting program uploads it.
INSERT INTO Company VALUES ('ST', 'Solri Textiles', 'DEMO', 639325242000000000, 1, 1, '12 Ring Road, Surat, Gujarat 395002', '24ABCDE1234F1Z5', 'ABCDE1234F', 'accounts@solritextiles.example', '9825000000', 'Gujarat', 'State Bank', '00112233445', 'SBIN0000123', 'Ring Road', 'WST', '1');

INSERT INTO Party VALUES
 ('P001', 'Asha Fabrics', '5 Textile Market, Surat', 'Surat', '395002', 'Gujarat', '9811111111', 'asha@fabrics.example', 'Asha Shah', '24AAAAA1111A1Z1', 'TIN001', 'D', 74000, 'Retail', 'Ring Road', 'Kiran'),
 ('P002', 'Bharat Traders', '22 Kalbadevi Road, Mumbai', 'Mumbai', '400002', 'Maharashtra', '9822222222', 'bharat@traders.example', 'Bharat Mehta', '27BBBBB2222B1Z2', 'TIN002', 'D', 21000, 'Wholesale', 'Kalbadevi', ''),
 ('P003', 'Chetan Silk Mills', 'Plot 7 GIDC, Sachin', 'Surat', '394230', 'Gujarat', '9833333333', 'chetan@silk.example', 'Chetan Patel', '24CCCCC3333C1Z3', 'TIN003', 'C', -32000, 'Mills', 'Sachin', 'Ramesh'),
 ('P004', 'Deepak Yarns', '14 Yarn Bazar, Bhiwandi', 'Bhiwandi', '421302', 'Maharashtra', '9844444444', 'deepak@yarns.example', 'Deepak Rao', '27DDDDD4444D1Z4', 'TIN004', 'C', -15750, 'Suppliers', 'Bhiwandi', 'Ramesh'),
 ('3601', 'Cash', 'Office', 'Surat', '395002', 'Gujarat', '', '', '', '', '', 'D', 12000, '', '', ''),
 ('3602', 'State Bank Current A/c', 'Ring Road Branch', 'Surat', '395002', 'Gujarat', '', '', '', '', '', 'D', 250000, '', '', '');

INSERT INTO Invoice VALUES
 ('SAL', 'SA', '101', '2026-09-10 00:00:00', 'P001', 'P001', 'Solri Textiles', 'Mahesh Broker', '9855555555', 500, 50000, 2.5, 1250, 2.5, 1250, 0, 0, 0, 0, 52500, 20000, 0, 0, 32500, 30, '2026-10-10 00:00:00', '2026-10-15 00:00:00', 'N', 'LR101', '2026-09-11 00:00:00', 'Fast Transport', '2026-09-10 00:00:00', 'EWB101'),
 ('SAL', 'SA', '102', '2026-11-20 00:00:00', 'P001', 'P001', 'Solri Textiles', 'Mahesh Broker', '9855555555', 300, 30000, 2.5, 750, 2.5, 750, 0, 0, 0, 0, 31500, 0, 0, 0, 31500, 45, '2027-01-04 00:00:00', '1899-12-30 00:00:00', 'N', 'LR102', '2026-11-21 00:00:00', 'Fast Transport', '2026-11-20 00:00:00', 'EWB102'),
 ('SAL', 'SA', '103', '2026-12-05 00:00:00', 'P002', 'P002', 'Solri Textiles', '', '', 200, 20000, 0, 0, 0, 0, 5, 1000, 0, 0, 21000, 0, 0, 0, 21000, 60, '2027-02-03 00:00:00', '1899-12-30 00:00:00', 'N', 'LR103', '2026-12-06 00:00:00', 'Western Roadways', '2026-12-05 00:00:00', 'EWB103'),
 ('SAL', 'SA', '104', '2026-08-01 00:00:00', 'P002', 'P002', 'Solri Textiles', '', '', 100, 10000, 0, 0, 0, 0, 5, 500, 0, 0, 10500, 10500, 0, 0, 0, 30, '2026-08-31 00:00:00', '2026-08-25 00:00:00', 'Y', 'LR104', '2026-08-02 00:00:00', 'Western Roadways', '2026-08-01 00:00:00', 'EWB104'),
 ('PUR', 'PU', '501', '2026-10-05 00:00:00', 'P003', 'P003', 'Solri Textiles', 'Mahesh Broker', '9855555555', 400, 40000, 2.5, 1000, 2.5, 1000, 0, 0, 0, 0, 42000, 10000, 0, 0, 32000, 30, '2026-11-04 00:00:00', '2026-10-20 00:00:00', 'N', 'LR501', '2026-10-05 00:00:00', 'Fast Transport', '2026-10-05 00:00:00', 'EWB501'),
 ('PUR', 'PG', '502', '2026-11-15 00:00:00', 'P004', 'P004', 'Solri Textiles', '', '', 150, 15000, 0, 0, 0, 0, 5, 750, 0, 0, 15750, 0, 0, 0, 15750, 15, '2026-11-30 00:00:00', '1899-12-30 00:00:00', 'N', 'LR502', '2026-11-15 00:00:00', 'Western Roadways', '2026-11-15 00:00:00', 'EWB502');

INSERT INTO InvoiceItem VALUES
 ('101', 'SA', 'P001', '2026-09-10 00:00:00', 'IS', 'SALSA', 1, 'Q01', 'Cotton Poplin 58in', 'White, 120 GSM', '5208', 10, 300, 300, 100, 5, 30000),
 ('101', 'SA', 'P001', '2026-09-10 00:00:00', 'IS', 'SALSA', 2, 'Q02', 'Rayon Slub', 'Dyed navy', '5516', 6, 200, 200, 100, 5, 20000),
 ('102', 'SA', 'P001', '2026-11-20 00:00:00', 'IS', 'SALSA', 1, 'Q01', 'Cotton Poplin 58in', 'White, 120 GSM', '5208', 6, 300, 300, 100, 5, 30000),
 ('103', 'SA', 'P002', '2026-12-05 00:00:00', 'IS', 'SALSA', 1, 'Q02', 'Rayon Slub', 'Dyed maroon', '5516', 4, 200, 200, 100, 5, 20000),
 ('104', 'SA', 'P002', '2026-08-01 00:00:00', 'IS', 'SALSA', 1, 'Q01', 'Cotton Poplin 58in', 'White, 120 GSM', '5208', 2, 100, 100, 100, 5, 10000),
 ('501', 'PU', 'P003', '2026-10-05 00:00:00', 'RP', 'PURPU', 1, 'Q02', 'Rayon Slub', 'Greige', '5516', 8, 400, 400, 100, 5, 40000),
 ('502', 'PG', 'P004', '2026-11-15 00:00:00', 'PG', 'PURPG', 1, 'Y01', 'Viscose Yarn 30s', 'Raw white', '5510', 3, 150, 150, 100, 5, 15000);

INSERT INTO Items VALUES
 ('Q01', 'Cotton Poplin 58in', 'F', 'Q', 20, 800),
 ('Q02', 'Rayon Slub', 'F', 'Q', 10, 500),
 ('Y01', 'Viscose Yarn 30s', 'Y', 'Y', 0, 0);

INSERT INTO Ledger VALUES
 ('OPBAL', '2026-04-01 00:00:00', '0', 'OP', 'P001', 'P001', 'D', 20000, 'Opening balance', ''),
 ('SALSA', '2026-09-10 00:00:00', '101', 'SA', 'P001', 'P001', 'D', 52500, 'Sale bill 101', ''),
 ('BNKRCT', '2026-10-15 00:00:00', '7', 'BK', 'P001', '3602', 'C', 20000, 'Received by cheque', '004512'),
 ('SALSA', '2026-11-20 00:00:00', '102', 'SA', 'P001', 'P001', 'D', 31500, 'Sale bill 102', ''),
 ('BNKRCT', '2026-12-08 00:00:00', '9', 'BK', 'P001', '3602', 'C', 10000, 'Received on account', '004530'),
 ('SALSA', '2026-08-01 00:00:00', '104', 'SA', 'P002', 'P002', 'D', 10500, 'Sale bill 104', ''),
 ('CASRCT', '2026-08-25 00:00:00', '3', 'CA', 'P002', '3601', 'C', 10500, 'Cash received', ''),
 ('SALSA', '2026-12-05 00:00:00', '103', 'SA', 'P002', 'P002', 'D', 21000, 'Sale bill 103', ''),
 ('PURPU', '2026-10-05 00:00:00', '501', 'PU', 'P003', 'P003', 'C', 42000, 'Purchase bill 501', ''),
 ('BNKPMT', '2026-10-20 00:00:00', '8', 'BK', 'P003', '3602', 'D', 10000, 'Paid by cheque', '118201'),
 ('PURPG', '2026-11-15 00:00:00', '502', 'PG', 'P004', 'P004', 'C', 15750, 'Grey purchase 502', ''),
 ('OPBAL', '2026-04-01 00:00:00', '0', 'OP', '3602', '3602', 'D', 230000, 'Opening balance', ''),
 ('BNKRCT', '2026-10-15 00:00:00', '7', 'BK', '3602', 'P001', 'D', 20000, 'Asha Fabrics cheque', '004512'),
 ('BNKPMT', '2026-10-20 00:00:00', '8', 'BK', '3602', 'P003', 'C', 10000, 'Chetan Silk Mills cheque', '118201'),
 ('BNKRCT', '2026-12-08 00:00:00', '9', 'BK', '3602', 'P001', 'D', 10000, 'Asha Fabrics on account', '004530'),
 ('OPBAL', '2026-04-01 00:00:00', '0', 'OP', '3601', '3601', 'D', 1500, 'Opening balance', ''),
 ('CASRCT', '2026-08-25 00:00:00', '3', 'CA', '3601', 'P002', 'D', 10500, 'Bharat Traders cash', '');

INSERT INTO DayBook VALUES
 ('CA', 'Cash Book', '3601', '11', '', '', '', ''),
 ('BK', 'Bank Book', '3602', '15', '', '', '', ''),
 ('SA', 'Sales', '', '01', '', '', '', ''),
 ('PU', 'Purchase', '', '02', '', '', '', ''),
 ('PG', 'Grey Purchase', '', '02', '', '', '', ''),
 ('SO', 'Sale Orders', '', '06', '1', 'Nos', 'Mtrs', ''),
 ('PO', 'Purchase Orders', '', '06', '1', 'Nos', 'Mtrs', '');

INSERT INTO Challan VALUES
 ('SAL', 'SA', '201', '2026-12-09 00:00:00', 'P001', 'P001', 3, 150, 'Solri Textiles', 'Mahesh Broker', '9855555555', 'LR201', 'Fast Transport', 'GJ05AB1234'),
 ('SAL', 'SA', '202', '2026-12-11 00:00:00', 'P002', 'P002', 2, 95.5, 'Solri Textiles', '', '', 'LR202', 'Western Roadways', 'MH04CD5678');

INSERT INTO Beam VALUES
 ('B001', 'M01', 'P003', '2026-11-01 00:00:00', '2026-11-05 00:00:00', '2026-11-04 00:00:00', '1899-12-30 00:00:00', 'N', 3200, 'Q02', 'Rayon Slub', 'Y01', 'Viscose Yarn 30s', 30, 12, 1500, 15, 420, 600, 6),
 ('B002', '', 'P003', '2026-11-20 00:00:00', '1899-12-30 00:00:00', '1899-12-30 00:00:00', '1899-12-30 00:00:00', 'N', 3000, 'Q01', 'Cotton Poplin 58in', 'Y01', 'Viscose Yarn 30s', 40, 10, 1200, 12, 380, 0, 0),
 ('B003', 'M02', 'P004', '2026-09-01 00:00:00', '2026-09-03 00:00:00', '2026-09-02 00:00:00', '2026-10-30 00:00:00', 'Y', 2800, 'Q02', 'Rayon Slub', 'Y01', 'Viscose Yarn 30s', 30, 12, 1400, 14, 400, 1380, 14),
 ('B004', '', 'P004', '2026-10-10 00:00:00', '1899-12-30 00:00:00', '2026-10-12 00:00:00', '1899-12-30 00:00:00', 'N', 3000, 'Q01', 'Cotton Poplin 58in', 'Y01', 'Viscose Yarn 30s', 40, 10, 1300, 13, 390, 0, 0);

INSERT INTO StockMaster VALUES
 ('RP', 'C', 'Finished Fabric', '''RP''', '', '''IS''', '''F''', '''Q''', 'nos', 'qnty', '', 'nos', 'qnty', '', 'nos', 'qnty', '', '', '2');
