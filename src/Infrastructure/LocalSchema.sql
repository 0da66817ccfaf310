CREATE TABLE IF NOT EXISTS Categories (
    TenantId INTEGER,
    Id INTEGER,
    Code TEXT,
    Name TEXT
);

CREATE TABLE IF NOT EXISTS Items (
    TenantId INTEGER,
    Id INTEGER,
    CategoryId INTEGER,
    FirstWord TEXT,
    Code TEXT,
    SelfCode TEXT,
    Name TEXT,
    ShortName TEXT,
    Mnemonic TEXT,
    Specification TEXT,
    UnitId INTEGER,
    UnitName TEXT,
    SalePrice NUMERIC,
    VipPrice NUMERIC,
    MinPrice NUMERIC,
    PurcPrice NUMERIC,
    DeductType INTEGER,
    DeductValue NUMERIC,
    IsDiscount INTEGER,
    PackFactor NUMERIC,
    Status INTEGER,
    IsStock INTEGER,
    MeasureFlag INTEGER
);

CREATE TABLE IF NOT EXISTS ItemMultcodes (
    TenantId INTEGER,
    ItemId INTEGER,
    Code TEXT
);

CREATE TABLE IF NOT EXISTS SysParms (
    TenantId INTEGER,
    KeyId TEXT,
    KeyValue TEXT,
    Type TEXT
);
