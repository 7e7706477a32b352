-- ProtocolRtu.sql - DevBMSStudio BMS protocol definition (SQLite).
-- Battery pack: 16 cells in series (4 modules of 4 cells), 8 cell temperature sensors.
-- Build the database with:  sqlite3 ProtocolRtu.dat < ProtocolRtu.sql
-- Addresses are hexadecimal text without 0x. PIA, PIB, PIC, SPA and SFA are contiguous from
-- their start address, one register (2 bytes, big-endian) or one coil per row, and
-- byteIndex/bitIndex give the position of the row in the reply of a block read.
-- PIA rows of datatype MainInfo are the summary values shown on the monitor page; OtherInfo
-- rows are also listed among the other measurements. Captions (with their unit) must be
-- unique among the displayed PIA and PIB rows: they become record-table column names.
--
-- History record (HIA, 0x1600): 4-byte remaining count, 8-byte time, then a copy of
-- PIA (16 registers) at byte 12, PIB (28 registers) at byte 44 and PIC (32 coils) at byte 100;
-- 104 bytes in all.

PRAGMA encoding = "UTF-8";
BEGIN TRANSACTION;

CREATE TABLE [BASIC] (
    ID      INTEGER PRIMARY KEY,
    name    TEXT NOT NULL,
    value   TEXT NOT NULL
);

CREATE TABLE [PIA] (
    ID          INTEGER PRIMARY KEY,
    rtuAddress  TEXT    NOT NULL,
    caption_en  TEXT    NOT NULL,
    caption_zh  TEXT    NOT NULL,
    unit        TEXT    NOT NULL,
    scale       TEXT    NOT NULL,
    byte        INTEGER NOT NULL,
    byteIndex   INTEGER NOT NULL,
    hasSign     INTEGER NOT NULL,
    inHistory   INTEGER NOT NULL,
    datatype    TEXT    NOT NULL,
    isDisplay   INTEGER NOT NULL
);

CREATE TABLE [PIB] (
    ID          INTEGER PRIMARY KEY,
    rtuAddress  TEXT    NOT NULL,
    caption_en  TEXT    NOT NULL,
    caption_zh  TEXT    NOT NULL,
    unit        TEXT    NOT NULL,
    scale       TEXT    NOT NULL,
    byte        INTEGER NOT NULL,
    byteIndex   INTEGER NOT NULL,
    hasSign     INTEGER NOT NULL,
    inHistory   INTEGER NOT NULL,
    datatype    TEXT    NOT NULL,
    isDisplay   INTEGER NOT NULL
);

CREATE TABLE [PIC] (
    ID          INTEGER PRIMARY KEY,
    rtuAddress  TEXT    NOT NULL,
    caption_en  TEXT    NOT NULL,
    caption_zh  TEXT    NOT NULL,
    byteIndex   INTEGER NOT NULL,
    bitIndex    INTEGER NOT NULL,
    datatype    TEXT    NOT NULL,
    attribute   TEXT    NOT NULL,
    linkAddress TEXT    NOT NULL,
    inHistory   INTEGER NOT NULL,
    isDisplay   INTEGER NOT NULL
);

CREATE TABLE [SCA] (
    ID          INTEGER PRIMARY KEY,
    rtuAddress  TEXT    NOT NULL,
    caption_en  TEXT    NOT NULL,
    caption_zh  TEXT    NOT NULL,
    unit        TEXT    NOT NULL,
    scale       TEXT    NOT NULL,
    byte        INTEGER NOT NULL,
    byteIndex   INTEGER NOT NULL,
    hasSign     INTEGER NOT NULL,
    inHistory   INTEGER NOT NULL,
    datatype    TEXT    NOT NULL,
    isDisplay   INTEGER NOT NULL,
    attribute   TEXT    NOT NULL,
    [Index]     INTEGER NOT NULL
);

CREATE TABLE [SPA] (
    ID          INTEGER PRIMARY KEY,
    rtuAddress  TEXT    NOT NULL,
    caption_en  TEXT    NOT NULL,
    caption_zh  TEXT    NOT NULL,
    unit        TEXT    NOT NULL,
    scale       TEXT    NOT NULL,
    byte        INTEGER NOT NULL,
    byteIndex   INTEGER NOT NULL,
    hasSign     INTEGER NOT NULL,
    inHistory   INTEGER NOT NULL,
    datatype    TEXT    NOT NULL,
    isDisplay   INTEGER NOT NULL,
    attribute   TEXT    NOT NULL
);

CREATE TABLE [SFA] (
    ID          INTEGER PRIMARY KEY,
    rtuAddress  TEXT    NOT NULL,
    caption_en  TEXT    NOT NULL,
    caption_zh  TEXT    NOT NULL,
    byteIndex   INTEGER NOT NULL,
    bitIndex    INTEGER NOT NULL,
    isDisplay   INTEGER NOT NULL
);

CREATE TABLE [PCT] (
    ID           INTEGER PRIMARY KEY,
    protocolName TEXT NOT NULL
);

-- Protocol identity, temperature units and history layout.
INSERT INTO [BASIC] (ID, name, value) VALUES
    (1, 'HostProtocolName', 'DevBMS Pack RTU Protocol'),
    (2, 'HostProtocolVerStr', 'V1.0'),
    (3, 'CP_MeterTmprType', '℃'),
    (4, 'CP_ParaTmprType', '℃'),
    (5, 'HistoryPIADeviation', '12'),
    (6, 'HistoryPIBDeviation', '44'),
    (7, 'HistoryPICDeviation', '100'),
    (8, 'HistoryTotalNum', '104'),
    (9, 'AllowShowManufacInfo', '1');

-- PIA: pack summary, input registers from 0x1000 (function 0x04).
INSERT INTO [PIA] (ID, rtuAddress, caption_en, caption_zh, unit, scale, byte, byteIndex, hasSign, inHistory, datatype, isDisplay) VALUES
    (1, '1000', 'Pack Voltage', '总电压', 'V', '0.01', 2, 0, 0, 1, 'MainInfo', 1),
    (2, '1001', 'Pack Current', '总电流', 'A', '0.01', 2, 2, 1, 1, 'MainInfo', 1),
    (3, '1002', 'Remaining Capacity', '剩余容量', 'Ah', '0.01', 2, 4, 0, 1, 'MainInfo', 1),
    (4, '1003', 'Full Charge Capacity', '满充容量', 'Ah', '0.01', 2, 6, 0, 1, 'MainInfo', 1),
    (5, '1004', 'Design Capacity', '设计容量', 'Ah', '0.01', 2, 8, 0, 0, 'OtherInfo', 1),
    (6, '1005', 'SOC', 'SOC', '%', '1', 2, 10, 0, 1, 'MainInfo', 1),
    (7, '1006', 'SOH', 'SOH', '%', '1', 2, 12, 0, 1, 'MainInfo', 1),
    (8, '1007', 'Pack Power', '电池功率', 'kW', '0.01', 2, 14, 1, 0, 'OtherInfo', 1),
    (9, '1008', 'Charge Current Limit', '充电限流值', 'A', '0.1', 2, 16, 0, 0, 'OtherInfo', 1),
    (10, '1009', 'Discharge Current Limit', '放电限流值', 'A', '0.1', 2, 18, 0, 0, 'OtherInfo', 1),
    (11, '100A', 'Max Cell Voltage', '最高单体电压', 'V', '0.001', 2, 20, 0, 1, 'OtherInfo', 1),
    (12, '100B', 'Min Cell Voltage', '最低单体电压', 'V', '0.001', 2, 22, 0, 1, 'OtherInfo', 1),
    (13, '100C', 'Max Cell Temperature', '最高单体温度', '℃', '0.1', 2, 24, 1, 1, 'MainInfo', 1),
    (14, '100D', 'Min Cell Temperature', '最低单体温度', '℃', '0.1', 2, 26, 1, 1, 'MainInfo', 1),
    (15, '100E', 'Max Cell Voltage Difference', '最大单体压差', 'mV', '1', 2, 28, 0, 0, 'OtherInfo', 1),
    (16, '100F', 'Average Cell Temperature', '平均单体温度', '℃', '0.1', 2, 30, 1, 0, 'OtherInfo', 1);

-- PIB: cell voltages, temperatures (0x1110..) and other measurements, from 0x1100.
INSERT INTO [PIB] (ID, rtuAddress, caption_en, caption_zh, unit, scale, byte, byteIndex, hasSign, inHistory, datatype, isDisplay) VALUES
    (1, '1100', 'Cell 1 Voltage', '第1节电芯电压', 'V', '0.001', 2, 0, 0, 1, 'CellInfo', 1),
    (2, '1101', 'Cell 2 Voltage', '第2节电芯电压', 'V', '0.001', 2, 2, 0, 1, 'CellInfo', 1),
    (3, '1102', 'Cell 3 Voltage', '第3节电芯电压', 'V', '0.001', 2, 4, 0, 1, 'CellInfo', 1),
    (4, '1103', 'Cell 4 Voltage', '第4节电芯电压', 'V', '0.001', 2, 6, 0, 1, 'CellInfo', 1),
    (5, '1104', 'Cell 5 Voltage', '第5节电芯电压', 'V', '0.001', 2, 8, 0, 1, 'CellInfo', 1),
    (6, '1105', 'Cell 6 Voltage', '第6节电芯电压', 'V', '0.001', 2, 10, 0, 1, 'CellInfo', 1),
    (7, '1106', 'Cell 7 Voltage', '第7节电芯电压', 'V', '0.001', 2, 12, 0, 1, 'CellInfo', 1),
    (8, '1107', 'Cell 8 Voltage', '第8节电芯电压', 'V', '0.001', 2, 14, 0, 1, 'CellInfo', 1),
    (9, '1108', 'Cell 9 Voltage', '第9节电芯电压', 'V', '0.001', 2, 16, 0, 1, 'CellInfo', 1),
    (10, '1109', 'Cell 10 Voltage', '第10节电芯电压', 'V', '0.001', 2, 18, 0, 1, 'CellInfo', 1),
    (11, '110A', 'Cell 11 Voltage', '第11节电芯电压', 'V', '0.001', 2, 20, 0, 1, 'CellInfo', 1),
    (12, '110B', 'Cell 12 Voltage', '第12节电芯电压', 'V', '0.001', 2, 22, 0, 1, 'CellInfo', 1),
    (13, '110C', 'Cell 13 Voltage', '第13节电芯电压', 'V', '0.001', 2, 24, 0, 1, 'CellInfo', 1),
    (14, '110D', 'Cell 14 Voltage', '第14节电芯电压', 'V', '0.001', 2, 26, 0, 1, 'CellInfo', 1),
    (15, '110E', 'Cell 15 Voltage', '第15节电芯电压', 'V', '0.001', 2, 28, 0, 1, 'CellInfo', 1),
    (16, '110F', 'Cell 16 Voltage', '第16节电芯电压', 'V', '0.001', 2, 30, 0, 1, 'CellInfo', 1),
    (17, '1110', 'Cell Temperature 1', '电芯温度1', '℃', '0.1', 2, 32, 1, 1, 'OtherInfo', 1),
    (18, '1111', 'Cell Temperature 2', '电芯温度2', '℃', '0.1', 2, 34, 1, 1, 'OtherInfo', 1),
    (19, '1112', 'Cell Temperature 3', '电芯温度3', '℃', '0.1', 2, 36, 1, 1, 'OtherInfo', 1),
    (20, '1113', 'Cell Temperature 4', '电芯温度4', '℃', '0.1', 2, 38, 1, 1, 'OtherInfo', 1),
    (21, '1114', 'Cell Temperature 5', '电芯温度5', '℃', '0.1', 2, 40, 1, 1, 'OtherInfo', 1),
    (22, '1115', 'Cell Temperature 6', '电芯温度6', '℃', '0.1', 2, 42, 1, 1, 'OtherInfo', 1),
    (23, '1116', 'Cell Temperature 7', '电芯温度7', '℃', '0.1', 2, 44, 1, 1, 'OtherInfo', 1),
    (24, '1117', 'Cell Temperature 8', '电芯温度8', '℃', '0.1', 2, 46, 1, 1, 'OtherInfo', 1),
    (25, '1118', 'MOSFET Temperature', 'MOS温度', '℃', '0.1', 2, 48, 1, 1, 'OtherInfo', 1),
    (26, '1119', 'Ambient Temperature', '环境温度', '℃', '0.1', 2, 50, 1, 0, 'OtherInfo', 1),
    (27, '111A', 'Balance Current', '均衡电流', 'mA', '1', 2, 52, 0, 0, 'OtherInfo', 1),
    (28, '111B', 'Cycle Count', '循环次数', '', '1', 2, 54, 0, 0, 'OtherInfo', 1);

-- PIC: status coils from 0x1200 (function 0x01); coil n is bit n%8 of byte n/8.
INSERT INTO [PIC] (ID, rtuAddress, caption_en, caption_zh, byteIndex, bitIndex, datatype, attribute, linkAddress, inHistory, isDisplay) VALUES
    (1, '1200', 'Charging', '充电', 0, 0, 'ModeInfo', 'Normal', '0', 1, 1),
    (2, '1201', 'Discharging', '放电', 0, 1, 'ModeInfo', 'Normal', '0', 1, 1),
    (3, '1202', 'Idle', '静置', 0, 2, 'ModeInfo', 'Normal', '0', 1, 1),
    (4, '1203', 'Charge MOSFET', '充电MOS', 0, 3, 'ControlStatusInfo', 'Normal', '150F', 0, 1),
    (5, '1204', 'Discharge MOSFET', '放电MOS', 0, 4, 'ControlStatusInfo', 'Normal', '1510', 0, 1),
    (6, '1205', 'Pre-charge Relay', '预充继电器', 0, 5, 'ControlStatusInfo', 'Normal', '1511', 0, 1),
    (7, '1206', 'Heater', '加热', 0, 6, 'ControlStatusInfo', 'Normal', '1512', 0, 1),
    (8, '1207', 'Balancing', '均衡', 0, 7, 'ControlStatusInfo', 'Normal', '1513', 0, 1),
    (9, '1208', 'Pack Overvoltage', '总压过压', 1, 0, 'OtherStatusInfo', 'Over', '0', 1, 1),
    (10, '1209', 'Pack Undervoltage', '总压欠压', 1, 1, 'OtherStatusInfo', 'Under', '0', 1, 1),
    (11, '120A', 'Charge Overcurrent', '充电过流', 1, 2, 'OtherStatusInfo', 'Over', '0', 1, 1),
    (12, '120B', 'Discharge Overcurrent', '放电过流', 1, 3, 'OtherStatusInfo', 'Over', '0', 1, 1),
    (13, '120C', 'Short Circuit', '短路保护', 1, 4, 'OtherStatusInfo', 'Over', '0', 1, 1),
    (14, '120D', 'MOSFET Over-temperature', 'MOS过温', 1, 5, 'OtherStatusInfo', 'Over', '0', 1, 1),
    (15, '120E', 'Low SOC', 'SOC过低', 1, 6, 'OtherStatusInfo', 'Under', '0', 1, 1),
    (16, '120F', 'Cell Voltage Imbalance', '单体压差过大', 1, 7, 'OtherStatusInfo', 'Over', '0', 1, 1),
    (17, '1210', 'Module 1 Cell Overvoltage', '模组1单体过压', 2, 0, 'CellStatus', 'Over', '1100', 1, 1),
    (18, '1211', 'Module 1 Cell Undervoltage', '模组1单体欠压', 2, 1, 'CellStatus', 'Under', '1100', 1, 1),
    (19, '1212', 'Module 2 Cell Overvoltage', '模组2单体过压', 2, 2, 'CellStatus', 'Over', '1104', 1, 1),
    (20, '1213', 'Module 2 Cell Undervoltage', '模组2单体欠压', 2, 3, 'CellStatus', 'Under', '1104', 1, 1),
    (21, '1214', 'Module 3 Cell Overvoltage', '模组3单体过压', 2, 4, 'CellStatus', 'Over', '1108', 1, 1),
    (22, '1215', 'Module 3 Cell Undervoltage', '模组3单体欠压', 2, 5, 'CellStatus', 'Under', '1108', 1, 1),
    (23, '1216', 'Module 4 Cell Overvoltage', '模组4单体过压', 2, 6, 'CellStatus', 'Over', '110C', 1, 1),
    (24, '1217', 'Module 4 Cell Undervoltage', '模组4单体欠压', 2, 7, 'CellStatus', 'Under', '110C', 1, 1),
    (25, '1218', 'Module 1 Over-temperature', '模组1过温', 3, 0, 'TempStatus', 'Over', '1110', 1, 1),
    (26, '1219', 'Module 1 Under-temperature', '模组1低温', 3, 1, 'TempStatus', 'Under', '1110', 1, 1),
    (27, '121A', 'Module 2 Over-temperature', '模组2过温', 3, 2, 'TempStatus', 'Over', '1112', 1, 1),
    (28, '121B', 'Module 2 Under-temperature', '模组2低温', 3, 3, 'TempStatus', 'Under', '1112', 1, 1),
    (29, '121C', 'Module 3 Over-temperature', '模组3过温', 3, 4, 'TempStatus', 'Over', '1114', 1, 1),
    (30, '121D', 'Module 3 Under-temperature', '模组3低温', 3, 5, 'TempStatus', 'Under', '1114', 1, 1),
    (31, '121E', 'Module 4 Over-temperature', '模组4过温', 3, 6, 'TempStatus', 'Over', '1116', 1, 1),
    (32, '121F', 'Module 4 Under-temperature', '模组4低温', 3, 7, 'TempStatus', 'Under', '1116', 1, 1);

-- SCA: remote controls (0x150F..) and calibration points (0x1530..).
-- 0x1500..0x1503 hold the board clock and 0x1504..0x150C the record schedule; they are
-- handled by the program directly and are not listed here.
INSERT INTO [SCA] (ID, rtuAddress, caption_en, caption_zh, unit, scale, byte, byteIndex, hasSign, inHistory, datatype, isDisplay, attribute, [Index]) VALUES
    (1, '150F', 'Charge MOSFET On', '充电MOS开启', '', '1', 2, 30, 0, 0, 'ControlInfo', 1, 'OnOff', 0),
    (2, '1510', 'Discharge MOSFET On', '放电MOS开启', '', '1', 2, 32, 0, 0, 'ControlInfo', 1, 'OnOff', 1),
    (3, '1511', 'Pre-charge Relay Open', '预充继电器断开', '', '1', 2, 34, 0, 0, 'ControlInfo', 1, 'OffOn', 2),
    (4, '1512', 'Heater On', '加热开启', '', '1', 2, 36, 0, 0, 'ControlInfo', 1, 'OnOff', 3),
    (5, '1513', 'Forced Balancing On', '强制均衡开启', '', '1', 2, 38, 0, 0, 'ControlInfo', 1, 'OnOff', 4),
    (6, '1514', 'Clear Protection Latch', '解除保护锁定', '', '1', 2, 40, 0, 0, 'ControlInfo', 1, 'OnOff', 5),
    (7, '1515', 'Pre-charge Relay Close', '预充继电器闭合', '', '1', 2, 42, 0, 0, 'ControlInfo', 1, 'OnOff', 6),
    (8, '1530', 'Pack Voltage Calibration', '总压校准', 'V', '0.01', 2, 96, 0, 0, 'AdjustInfo', 1, 'Normal', 0),
    (9, '1531', 'Zero Current Calibration', '零点电流校准', 'A', '0.01', 2, 98, 1, 0, 'AdjustInfo', 1, 'Trigger', 1),
    (10, '1532', 'Charge Current Calibration', '充电电流校准', 'A', '0.01', 2, 100, 1, 0, 'AdjustInfo', 1, 'Normal', 2),
    (11, '1533', 'Discharge Current Calibration', '放电电流校准', 'A', '0.01', 2, 102, 1, 0, 'AdjustInfo', 1, 'Normal', 3),
    (12, '1534', 'Temperature Calibration', '温度校准', '℃', '0.1', 2, 104, 1, 0, 'AdjustInfo', 1, 'Normal', 4),
    (13, '1535', 'Remaining Capacity Calibration', '剩余容量校准', 'Ah', '0.01', 2, 106, 0, 0, 'AdjustInfo', 1, 'Normal', 5);

-- SPA: integer parameters, registers from 0x1300 (read with 0x04, written with 0x10);
-- 0x1301 is the cell count.
INSERT INTO [SPA] (ID, rtuAddress, caption_en, caption_zh, unit, scale, byte, byteIndex, hasSign, inHistory, datatype, isDisplay, attribute) VALUES
    (1, '1300', 'Rated Capacity', '额定容量', 'Ah', '0.01', 2, 0, 0, 0, 'ParaInfo', 1, 'Normal'),
    (2, '1301', 'Number of Cells', '电芯串数', '', '1', 2, 2, 0, 0, 'ParaInfo', 1, 'Normal'),
    (3, '1302', 'Cell Overvoltage Alarm', '单体过压告警', 'V', '0.001', 2, 4, 0, 0, 'ParaInfo', 1, 'Normal'),
    (4, '1303', 'Cell Overvoltage Protection', '单体过压保护', 'V', '0.001', 2, 6, 0, 0, 'ParaInfo', 1, 'Normal'),
    (5, '1304', 'Cell Overvoltage Recovery', '单体过压恢复', 'V', '0.001', 2, 8, 0, 0, 'ParaInfo', 1, 'Normal'),
    (6, '1305', 'Cell Undervoltage Alarm', '单体欠压告警', 'V', '0.001', 2, 10, 0, 0, 'ParaInfo', 1, 'Normal'),
    (7, '1306', 'Cell Undervoltage Protection', '单体欠压保护', 'V', '0.001', 2, 12, 0, 0, 'ParaInfo', 1, 'Normal'),
    (8, '1307', 'Cell Undervoltage Recovery', '单体欠压恢复', 'V', '0.001', 2, 14, 0, 0, 'ParaInfo', 1, 'Normal'),
    (9, '1308', 'Pack Overvoltage Protection', '总压过压保护', 'V', '0.01', 2, 16, 0, 0, 'ParaInfo', 1, 'Normal'),
    (10, '1309', 'Pack Undervoltage Protection', '总压欠压保护', 'V', '0.01', 2, 18, 0, 0, 'ParaInfo', 1, 'Normal'),
    (11, '130A', 'Charge Overcurrent Protection', '充电过流保护', 'A', '0.1', 2, 20, 0, 0, 'ParaInfo', 1, 'Normal'),
    (12, '130B', 'Discharge Overcurrent Protection', '放电过流保护', 'A', '0.1', 2, 22, 0, 0, 'ParaInfo', 1, 'Normal'),
    (13, '130C', 'Charge Over-temperature Protection', '充电高温保护', '℃', '0.1', 2, 24, 1, 0, 'ParaInfo', 1, 'Normal'),
    (14, '130D', 'Charge Under-temperature Protection', '充电低温保护', '℃', '0.1', 2, 26, 1, 0, 'ParaInfo', 1, 'Normal'),
    (15, '130E', 'Discharge Over-temperature Protection', '放电高温保护', '℃', '0.1', 2, 28, 1, 0, 'ParaInfo', 1, 'Normal'),
    (16, '130F', 'Discharge Under-temperature Protection', '放电低温保护', '℃', '0.1', 2, 30, 1, 0, 'ParaInfo', 1, 'Normal'),
    (17, '1310', 'MOSFET Over-temperature Protection', 'MOS过温保护', '℃', '1', 2, 32, 1, 0, 'ParaInfo', 1, 'Normal'),
    (18, '1311', 'Balance Start Voltage', '均衡开启电压', 'V', '0.001', 2, 34, 0, 0, 'ParaInfo', 1, 'Normal'),
    (19, '1312', 'Balance Start Difference', '均衡开启压差', 'mV', '1', 2, 36, 0, 0, 'ParaInfo', 1, 'Normal'),
    (20, '1313', 'Low SOC Alarm', 'SOC过低告警', '%', '1', 2, 38, 0, 0, 'ParaInfo', 1, 'Normal'),
    (21, '1314', 'Sleep Delay', '休眠延时', 'min', '1', 2, 40, 0, 0, 'ParaInfo', 1, 'Normal');

-- SFA: function switches, coils from 0x1400.
INSERT INTO [SFA] (ID, rtuAddress, caption_en, caption_zh, byteIndex, bitIndex, isDisplay) VALUES
    (1, '1400', 'Balancing Enable', '均衡使能', 0, 0, 1),
    (2, '1401', 'Heating Enable', '加热使能', 0, 1, 1),
    (3, '1402', 'Buzzer Enable', '蜂鸣器使能', 0, 2, 1),
    (4, '1403', 'Pre-charge Enable', '预充使能', 0, 3, 1),
    (5, '1404', 'Current Limiting Enable', '限流使能', 0, 4, 1),
    (6, '1405', 'Sleep Enable', '休眠使能', 0, 5, 1),
    (7, '1406', 'Charger Wake-up Enable', '充电器唤醒使能', 0, 6, 1),
    (8, '1407', 'Parallel Operation Enable', '并机使能', 0, 7, 1);

-- PCT: PCS protocols selectable through register 0x1800 (index into this list).
INSERT INTO [PCT] (ID, protocolName) VALUES
    (1, 'Generic Modbus RTU'),
    (2, 'Generic CAN 2.0B'),
    (3, 'Standard RS485 V1.0'),
    (4, 'Custom CAN Protocol');

COMMIT;
