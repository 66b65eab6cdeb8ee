-- 工序记录表
CREATE TABLE IF NOT EXISTS ProcessRecord (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ProcessName TEXT NOT NULL,
    ProcessType TEXT,
    SerialNo TEXT,
    StartTime TEXT NOT NULL,
    EndTime TEXT,
    CreateTime TEXT,
    Quality TEXT,
    TargetModelType TEXT,
    UpdateTime TEXT,
    Remark TEXT,
    Position TEXT
);
