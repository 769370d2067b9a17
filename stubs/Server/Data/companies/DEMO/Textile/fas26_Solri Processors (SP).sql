-- Solri Processors, financial year 2026-27: a job-work unit with a single sale.
INSERT INTO Company VALUES ('SP', 'Solri Processors', 'DEMO', 639325242000000000, 0, 0, '40 Pandesara GIDC, Surat, Gujarat 394221', '24ABCDE1234F3Z3', 'ABCDE1234F', 'accounts@solriprocessors.example', '9825000002', 'Gujarat', 'State Bank', '00112233447', 'SBIN0000123', 'Pandesara', 'DNG', '0');

INSERT INTO Party VALUES
 ('J001', 'Mehul Prints', '18 Udhna Road, Surat', 'Surat', '394210', 'Gujarat', '9877777777', 'mehul@prints.example', 'Mehul Joshi', '24MMMMM7777M1Z7', 'TIN007', 'D', 6300, 'Job work', 'Udhna', '');

INSERT INTO Invoice VALUES
 ('SAL', 'JW', '9', '2026-10-22 00:00:00', 'J001', 'J001', 'Solri Processors', '', '', 600, 6000, 2.5, 150, 2.5, 150, 0, 0, 0, 0, 6300, 0, 0, 0, 6300, 30, '2026-11-21 00:00:00', '1899-12-30 00:00:00', 'N', '', '1899-12-30 00:00:00', '', '2026-10-22 00:00:00', '');

INSERT INTO DayBook VALUES
 ('JW', 'Job Work', '', '01', '', '', '', '');
