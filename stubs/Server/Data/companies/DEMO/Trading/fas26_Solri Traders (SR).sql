-- Solri Traders, financial year 2026-27: a trading company with only sales.
INSERT INTO Company VALUES ('SR', 'Solri Traders', 'DEMO', 639325242000000000, 0, 0, '3 Station Road, Surat, Gujarat 395003', '24ABCDE1234F2Z4', 'ABCDE1234F', 'accounts@solritraders.example', '9825000001', 'Gujarat', 'State Bank', '00112233446', 'SBIN0000123', 'Station Road', 'FIS', '0');

INSERT INTO Party VALUES
 ('T001', 'Kiran Stores', '9 Main Bazar, Navsari', 'Navsari', '396445', 'Gujarat', '9866666666', 'kiran@stores.example', 'Kiran Desai', '24KKKKK6666K1Z6', 'TIN006', 'D', 8400, 'Retail', 'Navsari', 'Kiran');

INSERT INTO Invoice VALUES
 ('SAL', 'TS', '1', '2026-11-02 00:00:00', 'T001', 'T001', 'Solri Traders', '', '', 40, 8000, 2.5, 200, 2.5, 200, 0, 0, 0, 0, 8400, 0, 0, 0, 8400, 30, '2026-12-02 00:00:00', '1899-12-30 00:00:00', 'N', '', '1899-12-30 00:00:00', '', '2026-11-02 00:00:00', '');

INSERT INTO DayBook VALUES
 ('TS', 'Sales', '', '01', '', '', '', '');
