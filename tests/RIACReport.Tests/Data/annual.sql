-- The annual source (an Access file on Windows) as SQLite: organisations and their annual forms by year.
CREATE TABLE SprORG (ID INTEGER, KOD_ORG TEXT, OKPO TEXT, INN TEXT, NAME_FULL TEXT, NAME_SHORT TEXT, DT_SU DATETIME, KOD_SRF TEXT);
INSERT INTO SprORG VALUES
 (10, '0001', '11111111', '7701000001', 'ООО Альфа', 'Альфа', NULL, '77'),
 (11, '0004', '44444444', '7704000004', 'ООО Дельта', NULL, NULL, '77'),
 (12, '5002', '66666666', '5002000002', 'ООО Область', NULL, NULL, '50');
CREATE TABLE Forms (ID INTEGER, IDP INTEGER, fYEAR INTEGER);
INSERT INTO Forms VALUES (1, 10, 2019), (2, 10, 2019), (3, 10, 2018), (4, 11, 2019), (5, 12, 2019);
