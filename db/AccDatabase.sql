-- 交换数据库（conA，ConnType.AccDatabase）的表结构
CREATE TABLE T_Batch (
    Id INTEGER PRIMARY KEY,
    batch_code TEXT,
    found_time DATETIME,
    remark TEXT,
    user_id TEXT,
    batch_year INTEGER
);

CREATE TABLE t_user (
    id TEXT PRIMARY KEY,
    unitid TEXT
);

-- 项目字段列（t_field 中的 FName）以文本保存，列表会把代码换成名称
CREATE TABLE t_project (
    ID INTEGER PRIMARY KEY,
    batch_ID INTEGER,
    PC_Serial_Number TEXT,
    Project_Guid TEXT,
    Project_Code TEXT,
    ImportFileExtension TEXT,
    Project_Name TEXT,
    Is_Finish TEXT,
    Build_Nature TEXT,
    Fill_Unit TEXT,
    Place TEXT,
    Project_Sort TEXT
);

CREATE VIEW V_Project_New_User AS
SELECT t_project.*, T_Batch.batch_code, T_Batch.user_id, t_project.Is_Finish AS Is_Finish_Key, t_project.PC_Serial_Number AS order_ID
FROM t_project INNER JOIN T_Batch ON t_project.batch_ID = T_Batch.Id;
