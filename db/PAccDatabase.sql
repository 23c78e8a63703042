-- 参数数据库（conP，ConnType.PAccDatabase）的表结构
CREATE TABLE t_field (
    FName TEXT,
    FTitle TEXT,
    FExplain TEXT,
    FType TEXT,
    CtlType TEXT,
    L_Max INTEGER,
    visible INTEGER,
    col_width INTEGER,
    order_id INTEGER
);

CREATE TABLE T_Parameter (
    sort_no TEXT,
    note TEXT,
    name TEXT,
    order_id INTEGER
);

CREATE TABLE T_Province (
    ProvinceID INTEGER PRIMARY KEY,
    ProvinceName TEXT
);

CREATE TABLE T_City (
    CityID INTEGER PRIMARY KEY,
    CityName TEXT,
    ProvinceID INTEGER
);

CREATE TABLE T_District (
    DistrictID INTEGER PRIMARY KEY,
    DistrictName TEXT,
    CityID INTEGER
);

CREATE TABLE T_sort2 (
    CityID INTEGER PRIMARY KEY,
    CityName TEXT
);

CREATE TABLE T_sort3 (
    DistrictID INTEGER PRIMARY KEY,
    Higher INTEGER
);

CREATE TABLE T_sort4 (
    id INTEGER PRIMARY KEY,
    sname TEXT,
    Higher INTEGER,
    Isreport INTEGER
);
