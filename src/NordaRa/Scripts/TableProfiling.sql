-- Table profile (DashboardModel.FetchTableProfile). DashboardModel replaces each placeholder
-- (a name between double underscores) with a quoted, escaped string literal before it runs the
-- script in the selected database. Four result sets: columnCount; rows and data as sp_spaceused
-- gives them; last_user_update; modify_date.
SET NOCOUNT ON;

DECLARE @TableSchema sysname = N__tableSchema__;
DECLARE @TableName sysname = N__tableName__;
DECLARE @DataBase sysname = N__dataBase__;
DECLARE @QuotedTable nvarchar(517) = QUOTENAME(@TableSchema) + N'.' + QUOTENAME(@TableName);
DECLARE @ObjectId int = OBJECT_ID(@QuotedTable);

-- 1. The number of the table's columns.
SELECT COUNT(*) AS columnCount
FROM INFORMATION_SCHEMA.COLUMNS
WHERE TABLE_SCHEMA = @TableSchema
    AND TABLE_NAME = @TableName;

-- 2. Rows (trimmed: sp_spaceused pads them) and data size, such as '72 KB'.
DECLARE @SpaceUsed TABLE (
    [name] nvarchar(128),
    [rows] varchar(50),
    [reserved] varchar(50),
    [data] varchar(50),
    [index_size] varchar(50),
    [unused] varchar(50));
INSERT INTO @SpaceUsed
EXEC sp_spaceused @QuotedTable;
SELECT LTRIM(RTRIM([rows])) AS [rows], [data]
FROM @SpaceUsed;

-- 3. The last data update; reading the usage stats needs VIEW SERVER STATE
--    (without it SQL Server raises error 297 or 300, which FetchTableProfile reports).
SELECT MAX(last_user_update) AS last_user_update
FROM sys.dm_db_index_usage_stats
WHERE database_id = DB_ID(@DataBase)
    AND [object_id] = @ObjectId;

-- 4. The last schema update.
SELECT modify_date
FROM sys.objects
WHERE [object_id] = @ObjectId;
