-- Orders and production shared by the folder's companies (IsComOrd, IsComProd).
INSERT INTO Party VALUES
 ('P001', 'Asha Fabrics', '5 Textile Market, Surat', 'Surat', '395002', 'Gujarat', '9811111111', 'asha@fabrics.example', 'Asha Shah', '24AAAAA1111A1Z1', 'TIN001', 'D', 74000, 'Retail', 'Ring Road', 'Kiran'),
 ('P002', 'Bharat Traders', '22 Kalbadevi Road, Mumbai', 'Mumbai', '400002', 'Maharashtra', '9822222222', 'bharat@traders.example', 'Bharat Mehta', '27BBBBB2222B1Z2', 'TIN002', 'D', 21000, 'Wholesale', 'Kalbadevi', ''),
 ('P003', 'Chetan Silk Mills', 'Plot 7 GIDC, Sachin', 'Surat', '394230', 'Gujarat', '9833333333', 'chetan@silk.example', 'Chetan Patel', '24CCCCC3333C1Z3', 'TIN003', 'C', -32000, 'Mills', 'Sachin', 'Ramesh'),
 ('P004', 'Deepak Yarns', '14 Yarn Bazar, Bhiwandi', 'Bhiwandi', '421302', 'Maharashtra', '9844444444', 'deepak@yarns.example', 'Deepak Rao', '27DDDDD4444D1Z4', 'TIN004', 'C', -15750, 'Suppliers', 'Bhiwandi', 'Ramesh');

INSERT INTO DayBook VALUES
 ('SO', 'Sale Orders', '', '06', '1', 'Nos', 'Mtrs', ''),
 ('PO', 'Purchase Orders', '', '06', '1', 'Nos', 'Mtrs', '');

INSERT INTO Items VALUES
 ('Q01', 'Cotton Poplin 58in', 'F', 'Q', 20, 800),
 ('Q02', 'Rayon Slub', 'F', 'Q', 10, 500),
 ('Y01', 'Viscose Yarn 30s', 'Y', 'Y', 0, 0);

INSERT INTO PartyOrder VALUES
 ('ORDSO', '11', '2026-11-01 00:00:00', 'P001', 'P003', 'Mahesh Broker', 'Q01', '60', 'A', 10, 1000),
 ('ORDSO', '12', '2026-12-02 00:00:00', 'P002', '', '', 'Q02', '55', 'A', 4, 400),
 ('ORDPO', '31', '2026-10-01 00:00:00', 'P003', '', 'Mahesh Broker', 'Q02', '55', 'B', 8, 800);

INSERT INTO OrderItem VALUES
 ('ORDSO', '11', 1, 'SO', 'Q01', 'Cotton Poplin 58in', '60', 'A', 10, 1000, 1000, '100', 1),
 ('ORDSO', '12', 1, 'SO', 'Q02', 'Rayon Slub', '55', 'A', 4, 400, 400, '105', 0),
 ('ORDPO', '31', 1, 'PO', 'Q02', 'Rayon Slub', '55', 'B', 8, 800, 800, '95', 1);

INSERT INTO OrdDispatch VALUES
 ('ORDSO', '11', 1, 1, '102', '2026-11-20 00:00:00', 'ORDSO', 'Q01', 'Cotton Poplin 58in', '60', 'A', 3, 300, 300, '100'),
 ('ORDSO', '12', 1, 1, '103', '2026-12-05 00:00:00', 'ORDSO', 'Q02', 'Rayon Slub', '55', 'A', 4, 400, 400, '105'),
 ('ORDPO', '31', 1, 1, '501', '2026-10-05 00:00:00', 'ORDPO', 'Q02', 'Rayon Slub', '55', 'B', 4, 400, 400, '95');

INSERT INTO FSCH VALUES
 ('ST', 'SALSA', '201', '2026-12-09 00:00:00', 'DS', 'P001', 'Q01', '1', 1, 50, 50, 6.2),
 ('ST', 'SALSA', '201', '2026-12-09 00:00:00', 'DS', 'P001', 'Q01', '2', 1, 52, 52, 6.4),
 ('ST', 'SALSA', '201', '2026-12-09 00:00:00', 'DS', 'P001', 'Q02', '3', 1, 48, 48, 5.9),
 ('ST', 'SALSA', '202', '2026-12-11 00:00:00', 'DS', 'P002', 'Q02', '1', 1, 47.5, 47.5, 5.8),
 ('ST', 'SALSA', '202', '2026-12-11 00:00:00', 'DS', 'P002', 'Q02', '2', 1, 48, 48, 5.9);
