CREATE TABLE Kabel (`Id` COUNTER PRIMARY KEY, `Nummer` TEXT(255), `Typ` TEXT(255), `ENum` TEXT(255), `Rechtswert` DOUBLE, `Hochwert` DOUBLE);
INSERT INTO Kabel (Nummer, Typ, ENum, Rechtswert, Hochwert) VALUES ('K-1', 'NYY', '101', 3500.5, 5800.25);
INSERT INTO Kabel (Nummer, Typ, ENum, Rechtswert, Hochwert) VALUES ('K-2', 'NAYY', '102', 3510, 5810);
INSERT INTO Kabel (Nummer, Typ, ENum, Rechtswert, Hochwert) VALUES ('K-3', 'NYY', '', 3520, 5820);
INSERT INTO Kabel (Nummer, Typ, ENum, Rechtswert, Hochwert) VALUES ('K-4', 'NYY', '', 3530, 5830);
INSERT INTO Kabel (Nummer, Typ, ENum, Rechtswert, Hochwert) VALUES ('K-5', 'NAYY', '', 3540, 5840);
