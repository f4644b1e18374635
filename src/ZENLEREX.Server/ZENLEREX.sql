-- ZENLEREX 数据库脚本：表结构与初始数据
CREATE TABLE Company (CompanyID TEXT PRIMARY KEY, CompanyName TEXT NOT NULL);
CREATE TABLE Users (UserCode TEXT PRIMARY KEY, UserName TEXT NOT NULL);
CREATE TABLE UserRight (UserCode TEXT NOT NULL, RightCode TEXT NOT NULL, PRIMARY KEY (UserCode, RightCode));
-- 录入样式：Kind 为 Text、Date、Company(公司框)、Column、NumberColumn(表格列)
CREATE TABLE InputStyles (StyleCode TEXT NOT NULL, OrderNo INTEGER NOT NULL, ObjectCode TEXT NOT NULL, Caption TEXT NOT NULL,
	Kind TEXT NOT NULL, ReadOnly INTEGER NOT NULL DEFAULT 0, Required INTEGER NOT NULL DEFAULT 0, PRIMARY KEY (StyleCode, OrderNo));
-- 出入库单：BillType 1300 为期初入库单
CREATE TABLE InOutMain (InOutMainID INTEGER PRIMARY KEY, BillType INTEGER NOT NULL, InOutCode TEXT NOT NULL, CompanyID TEXT NOT NULL REFERENCES Company,
	BillDate TEXT NOT NULL, PriceMode TEXT, Checker TEXT REFERENCES Users, CheckDate TEXT);
CREATE TABLE InOutDetail (InOutDetailID INTEGER PRIMARY KEY AUTOINCREMENT, InOutMainID INTEGER NOT NULL REFERENCES InOutMain, MaterialCode TEXT,
	FactInQuantity NUMERIC, FactPrice NUMERIC, FactInMoney NUMERIC, PlanPrice NUMERIC, PlanMoney NUMERIC);

INSERT INTO Company VALUES ('01', '总公司'), ('02', '分公司');
INSERT INTO Users VALUES ('admin', '系统管理员'), ('clerk', '录入员');
INSERT INTO UserRight VALUES ('admin', 'Chhs_StartInput_Edit'), ('admin', 'Chhs_StartInput_Check'), ('clerk', 'Chhs_StartInput_Edit');
INSERT INTO InputStyles VALUES
	('Chhs_StartInputBill', 1, 'InOutMainID', '单据ID', 'Text', 1, 0),
	('Chhs_StartInputBill', 2, 'InOutCode', '单据号', 'Text', 1, 0),
	('Chhs_StartInputBill', 3, 'CompanyID', '公司', 'Company', 0, 1),
	('Chhs_StartInputBill', 4, 'BillDate', '单据日期', 'Date', 0, 1),
	('Chhs_StartInputBill', 5, 'PriceMode', '计价方式', 'Text', 0, 0),
	('Chhs_StartInputBill', 6, 'Checker', '审核人', 'Text', 1, 0),
	('Chhs_StartInputBill', 7, 'CheckerName', '审核人名称', 'Text', 1, 0),
	('Chhs_StartInputBill', 8, 'CheckDate', '审核日期', 'Text', 1, 0),
	('Chhs_StartInputBill', 9, 'MaterialCode', '物料编码', 'Column', 0, 0),
	('Chhs_StartInputBill', 10, 'FactInQuantity', '实入数量', 'NumberColumn', 0, 0),
	('Chhs_StartInputBill', 11, 'FactPrice', '实际单价', 'NumberColumn', 0, 0),
	('Chhs_StartInputBill', 12, 'FactInMoney', '实入金额', 'NumberColumn', 0, 0),
	('Chhs_StartInputBill', 13, 'PlanPrice', '计划单价', 'NumberColumn', 0, 0),
	('Chhs_StartInputBill', 14, 'PlanMoney', '计划金额', 'NumberColumn', 1, 0),
	('Chhs_StartInputBillQc', 1, 'InOutCode', '单据号', 'Text', 0, 0),
	('Chhs_StartInputBillQc', 2, 'BillDateFrom', '日期从', 'Date', 0, 0),
	('Chhs_StartInputBillQc', 3, 'BillDateTo', '日期至', 'Date', 0, 0),
	('Chhs_StartInputBillQc', 4, 'CompanyID', '公司', 'Company', 0, 0),
	('Chhs_StartInputBillList', 1, 'InOutMainID', '单据ID', 'Column', 1, 0),
	('Chhs_StartInputBillList', 2, 'InOutCode', '单据号', 'Column', 1, 0),
	('Chhs_StartInputBillList', 3, 'CompanyName', '公司', 'Column', 1, 0),
	('Chhs_StartInputBillList', 4, 'BillDate', '单据日期', 'Column', 1, 0),
	('Chhs_StartInputBillList', 5, 'PriceMode', '计价方式', 'Column', 1, 0),
	('Chhs_StartInputBillList', 6, 'CheckerName', '审核人', 'Column', 1, 0),
	('Chhs_StartInputBillList', 7, 'CheckDate', '审核日期', 'Column', 1, 0);
