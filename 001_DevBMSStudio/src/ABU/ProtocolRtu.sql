-- ProtocolRtu.sql - DevBMSStudio ABU protocol definition (SQLite).
-- ABU battery box (station 0xE0): 8 cells in series, 4 cell temperature sensors.
-- Build the database with:  sqlite3 ProtocolRtu.dat < ProtocolRtu.sql
-- Addresses are hexadecimal text without 0x. PIA, PIB, PIC, SPA and SFA are contiguous from
-- their start address, one register (2 bytes, big-endian) or one coil per row, and
-- byteIndex/bitIndex give the position of the row in the reply of a block read.
-- PIA rows of datatype MainInfo are the summary values shown on the monitor page; OtherInfo
-- rows are also listed among the other measurements. Captions (with their unit) must be
-- unique among the displayed PIA and PIB rows: they become record-table column names.
--
-- History record (HIA, 0x1600): 4-byte remaining count, 8-byte time, then a copy of
-- PIA (14 registers) at byte 12, PIB (20 registers) at byte 40 and PIC (24 coils) at byte 80;
-- 83 bytes in all.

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
    (1, 'HostProtocolName', 'DevBMS ABU RTU Protocol'),
    (2, 'HostProtocolVerStr', 'V1.0'),
    (3, 'CP_MeterTmprType', '℃'),
    (4, 'CP_ParaTmprType', '℃'),
    (5, 'HistoryPIADeviation', '12'),
    (6, 'HistoryPIBDeviation', '40'),
    (7, 'HistoryPICDeviation', '80'),
    (8, 'HistoryTotalNum', '83'),
    (9, 'AllowShowManufacInfo', '1');

-- PIA: pack summary, input registers from 0x1000 (function 0x04).
INSERT INTO [PIA] (ID, rtuAddress, caption_en, caption_zh, unit, scale, byte, byteIndex, hasSign, inHistory, datatype, isDisplay) VALUES
    (1, '1000', 'Box Voltage', '电池箱电压', 'V', '0.01', 2, 0, 0, 1, 'MainInfo', 1),
    (2, '1001', 'Box Current', '电池箱电流', 'A', '0.01', 2, 2, 1, 1, 'MainInfo', 1),
    (3, '1002', 'Remaining Capacity', '剩余容量', 'Ah', '0.01', 2, 4, 0, 1, 'MainInfo', 1),
    (4, '1003', 'Full Charge Capacity', '满充容量', 'Ah', '0.01', 2, 6, 0, 1, 'MainInfo', 1),
    (5, '1004', 'Design Capacity', '设计容量', 'Ah', '0.01', 2, 8, 0, 0, 'OtherInfo', 1),
    (6, '1005', 'SOC', 'SOC', '%', '1', 2, 10, 0, 1, 'MainInfo', 1),
    (7, '1006', 'SOH', 'SOH', '%', '1', 2, 12, 0, 1, 'MainInfo', 1),
    (8, '1007', 'Charge Current Limit', '充电限流值', 'A', '0.1', 2, 14, 0, 0, 'OtherInfo', 1),
    (9, '1008', 'Discharge Current Limit', '放电限流值', 'A', '0.1', 2, 16, 0, 0, 'OtherInfo', 1),
    (10, '1009', 'Charge Voltage Limit', '充电限压值', 'V', '0.01', 2, 18, 0, 0, 'OtherInfo', 1),
    (11, '100A', 'Max Cell Voltage', '最高单体电压', 'V', '0.001', 2, 20, 0, 1, 'OtherInfo', 1),
    (12, '100B', 'Min Cell Voltage', '最低单体电压', 'V', '0.001', 2, 22, 0, 1, 'OtherInfo', 1),
    (13, '100C', 'Max Cell Temperature', '最高单体温度', '℃', '0.1', 2, 24, 1, 1, 'MainInfo', 1),
    (14, '100D', 'Min Cell Temperature', '最低单体温度', '℃', '0.1', 2, 26, 1, 1, 'MainInfo', 1);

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
    (9, '1108', 'Max Cell Voltage Difference', '最大单体压差', 'mV', '1', 2, 16, 0, 0, 'OtherInfo', 1),
    (10, '1109', 'Average Cell Voltage', '平均单体电压', 'V', '0.001', 2, 18, 0, 0, 'OtherInfo', 1),
    (11, '110A', 'Output Voltage', '输出电压', 'V', '0.01', 2, 20, 0, 1, 'OtherInfo', 1),
    (12, '110B', 'Balance Current', '均衡电流', 'mA', '1', 2, 22, 0, 0, 'OtherInfo', 1),
    (13, '110C', 'MOSFET Temperature', 'MOS温度', '℃', '0.1', 2, 24, 1, 1, 'OtherInfo', 1),
    (14, '110D', 'Ambient Temperature', '环境温度', '℃', '0.1', 2, 26, 1, 0, 'OtherInfo', 1),
    (15, '110E', 'Insulation Resistance', '绝缘电阻', 'kΩ', '1', 2, 28, 0, 0, 'OtherInfo', 1),
    (16, '110F', 'Cycle Count', '循环次数', '', '1', 2, 30, 0, 0, 'OtherInfo', 1),
    (17, '1110', 'Cell Temperature 1', '电芯温度1', '℃', '0.1', 2, 32, 1, 1, 'OtherInfo', 1),
    (18, '1111', 'Cell Temperature 2', '电芯温度2', '℃', '0.1', 2, 34, 1, 1, 'OtherInfo', 1),
    (19, '1112', 'Cell Temperature 3', '电芯温度3', '℃', '0.1', 2, 36, 1, 1, 'OtherInfo', 1),
    (20, '1113', 'Cell Temperature 4', '电芯温度4', '℃', '0.1', 2, 38, 1, 1, 'OtherInfo', 1);

-- PIC: status coils from 0x1200 (function 0x01); coil n is bit n%8 of byte n/8.
INSERT INTO [PIC] (ID, rtuAddress, caption_en, caption_zh, byteIndex, bitIndex, datatype, attribute, linkAddress, inHistory, isDisplay) VALUES
    (1, '1200', 'Charging', '充电', 0, 0, 'ModeInfo', 'Normal', '0', 1, 1),
    (2, '1201', 'Discharging', '放电', 0, 1, 'ModeInfo', 'Normal', '0', 1, 1),
    (3, '1202', 'Idle', '静置', 0, 2, 'ModeInfo', 'Normal', '0', 1, 1),
    (4, '1203', 'Fully Charged', '满充', 0, 3, 'ModeInfo', 'Normal', '0', 1, 1),
    (5, '1204', 'Charge MOSFET', '充电MOS', 0, 4, 'ControlStatusInfo', 'Normal', '150F', 0, 1),
    (6, '1205', 'Discharge MOSFET', '放电MOS', 0, 5, 'ControlStatusInfo', 'Normal', '1510', 0, 1),
    (7, '1206', 'Pre-charge Relay', '预充继电器', 0, 6, 'ControlStatusInfo', 'Normal', '1511', 0, 1),
    (8, '1207', 'Heater', '加热', 0, 7, 'ControlStatusInfo', 'Normal', '1512', 0, 1),
    (9, '1208', 'Box Overvoltage', '电池箱过压', 1, 0, 'OtherStatusInfo', 'Over', '0', 1, 1),
    (10, '1209', 'Box Undervoltage', '电池箱欠压', 1, 1, 'OtherStatusInfo', 'Under', '0', 1, 1),
    (11, '120A', 'Charge Overcurrent', '充电过流', 1, 2, 'OtherStatusInfo', 'Over', '0', 1, 1),
    (12, '120B', 'Discharge Overcurrent', '放电过流', 1, 3, 'OtherStatusInfo', 'Over', '0', 1, 1),
    (13, '120C', 'Short Circuit', '短路保护', 1, 4, 'OtherStatusInfo', 'Over', '0', 1, 1),
    (14, '120D', 'MOSFET Over-temperature', 'MOS过温', 1, 5, 'OtherStatusInfo', 'Over', '0', 1, 1),
    (15, '120E', 'Low Insulation Resistance', '绝缘电阻过低', 1, 6, 'OtherStatusInfo', 'Under', '0', 1, 1),
    (16, '120F', 'Internal Communication Fault', '内部通信故障', 1, 7, 'OtherStatusInfo', 'Over', '0', 1, 1),
    (17, '1210', 'Cells 1-4 Overvoltage', '电芯1-4过压', 2, 0, 'CellStatus', 'Over', '1100', 1, 1),
    (18, '1211', 'Cells 1-4 Undervoltage', '电芯1-4欠压', 2, 1, 'CellStatus', 'Under', '1100', 1, 1),
    (19, '1212', 'Cells 5-8 Overvoltage', '电芯5-8过压', 2, 2, 'CellStatus', 'Over', '1104', 1, 1),
    (20, '1213', 'Cells 5-8 Undervoltage', '电芯5-8欠压', 2, 3, 'CellStatus', 'Under', '1104', 1, 1),
    (21, '1214', 'Sensors 1-2 Over-temperature', '温度1-2过温', 2, 4, 'TempStatus', 'Over', '1110', 1, 1),
    (22, '1215', 'Sensors 1-2 Under-temperature', '温度1-2低温', 2, 5, 'TempStatus', 'Under', '1110', 1, 1),
    (23, '1216', 'Sensors 3-4 Over-temperature', '温度3-4过温', 2, 6, 'TempStatus', 'Over', '1112', 1, 1),
    (24, '1217', 'Sensors 3-4 Under-temperature', '温度3-4低温', 2, 7, 'TempStatus', 'Under', '1112', 1, 1);

-- SCA: remote controls (0x150F..) and calibration points (0x1530..).
-- 0x1500..0x1503 hold the board clock and 0x1504..0x150C the record schedule; they are
-- handled by the program directly and are not listed here.
INSERT INTO [SCA] (ID, rtuAddress, caption_en, caption_zh, unit, scale, byte, byteIndex, hasSign, inHistory, datatype, isDisplay, attribute, [Index]) VALUES
    (1, '150F', 'Charge MOSFET On', '充电MOS开启', '', '1', 2, 30, 0, 0, 'ControlInfo', 1, 'OnOff', 0),
    (2, '1510', 'Discharge MOSFET On', '放电MOS开启', '', '1', 2, 32, 0, 0, 'ControlInfo', 1, 'OnOff', 1),
    (3, '1511', 'Pre-charge Relay Open', '预充继电器断开', '', '1', 2, 34, 0, 0, 'ControlInfo', 1, 'OffOn', 2),
    (4, '1512', 'Heater On', '加热开启', '', '1', 2, 36, 0, 0, 'ControlInfo', 1, 'OnOff', 3),
    (5, '1515', 'Pre-charge Relay Close', '预充继电器闭合', '', '1', 2, 42, 0, 0, 'ControlInfo', 1, 'OnOff', 4),
    (6, '1530', 'Box Voltage Calibration', '电池箱电压校准', 'V', '0.01', 2, 96, 0, 0, 'AdjustInfo', 1, 'Normal', 0),
    (7, '1531', 'Zero Current Calibration', '零点电流校准', 'A', '0.01', 2, 98, 1, 0, 'AdjustInfo', 1, 'Trigger', 1),
    (8, '1532', 'Current Calibration', '电流校准', 'A', '0.01', 2, 100, 1, 0, 'AdjustInfo', 1, 'Normal', 2);

-- SPA: integer parameters, registers from 0x1300 (read with 0x04, written with 0x10);
-- 0x1301 is the cell count.
INSERT INTO [SPA] (ID, rtuAddress, caption_en, caption_zh, unit, scale, byte, byteIndex, hasSign, inHistory, datatype, isDisplay, attribute) VALUES
    (1, '1300', 'Rated Capacity', '额定容量', 'Ah', '0.01', 2, 0, 0, 0, 'ParaInfo', 1, 'Normal'),
    (2, '1301', 'Number of Cells', '电芯串数', '', '1', 2, 2, 0, 0, 'ParaInfo', 1, 'Normal'),
    (3, '1302', 'Cell Overvoltage Protection', '单体过压保护', 'V', '0.001', 2, 4, 0, 0, 'ParaInfo', 1, 'Normal'),
    (4, '1303', 'Cell Overvoltage Recovery', '单体过压恢复', 'V', '0.001', 2, 6, 0, 0, 'ParaInfo', 1, 'Normal'),
    (5, '1304', 'Cell Undervoltage Protection', '单体欠压保护', 'V', '0.001', 2, 8, 0, 0, 'ParaInfo', 1, 'Normal'),
    (6, '1305', 'Cell Undervoltage Recovery', '单体欠压恢复', 'V', '0.001', 2, 10, 0, 0, 'ParaInfo', 1, 'Normal'),
    (7, '1306', 'Charge Overcurrent Protection', '充电过流保护', 'A', '0.1', 2, 12, 0, 0, 'ParaInfo', 1, 'Normal'),
    (8, '1307', 'Discharge Overcurrent Protection', '放电过流保护', 'A', '0.1', 2, 14, 0, 0, 'ParaInfo', 1, 'Normal'),
    (9, '1308', 'Charge Over-temperature Protection', '充电高温保护', '℃', '0.1', 2, 16, 1, 0, 'ParaInfo', 1, 'Normal'),
    (10, '1309', 'Charge Under-temperature Protection', '充电低温保护', '℃', '0.1', 2, 18, 1, 0, 'ParaInfo', 1, 'Normal'),
    (11, '130A', 'Discharge Over-temperature Protection', '放电高温保护', '℃', '1', 2, 20, 1, 0, 'ParaInfo', 1, 'Normal'),
    (12, '130B', 'Balance Start Voltage', '均衡开启电压', 'V', '0.001', 2, 22, 0, 0, 'ParaInfo', 1, 'Normal');

-- SFA: function switches, coils from 0x1400.
INSERT INTO [SFA] (ID, rtuAddress, caption_en, caption_zh, byteIndex, bitIndex, isDisplay) VALUES
    (1, '1400', 'Balancing Enable', '均衡使能', 0, 0, 1),
    (2, '1401', 'Heating Enable', '加热使能', 0, 1, 1),
    (3, '1402', 'Buzzer Enable', '蜂鸣器使能', 0, 2, 1),
    (4, '1403', 'Pre-charge Enable', '预充使能', 0, 3, 1),
    (5, '1404', 'Insulation Monitoring Enable', '绝缘检测使能', 0, 4, 1),
    (6, '1405', 'Sleep Enable', '休眠使能', 0, 5, 1);

-- PCT: PCS protocols selectable through register 0x1800 (index into this list).
INSERT INTO [PCT] (ID, protocolName) VALUES
    (1, 'Generic Modbus RTU'),
    (2, 'Generic CAN 2.0B'),
    (3, 'Standard RS485 V1.0');

COMMIT;
