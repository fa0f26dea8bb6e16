-- The number of the table's columns that a profile covers (DashboardModel.FetchProfiledColumnCount).
-- DashboardModel replaces each placeholder (a name between double underscores) with a literal:
-- a quoted, escaped string for the schema and table, 0 or 1 for each data-type group's switch.
SET NOCOUNT ON;

DECLARE @TableSchema sysname = N__tableSchema__;
DECLARE @TableName sysname = N__tableName__;
DECLARE @TextCol bit = __chkText__;
DECLARE @DateCol bit = __chkDate__;
DECLARE @NumCol bit = __chkNumeric__;
DECLARE @LobCol bit = __chkLob__;

SELECT COUNT(*) AS profiledColumnCount
FROM (
    SELECT CASE
            WHEN DATA_TYPE IN ('char', 'varchar', 'nchar', 'nvarchar') AND CHARACTER_MAXIMUM_LENGTH <> -1 THEN 'text'
            WHEN DATA_TYPE IN ('bit', 'tinyint', 'smallint', 'int', 'bigint', 'decimal', 'numeric', 'smallmoney', 'money', 'float', 'real') THEN 'numeric'
            WHEN DATA_TYPE IN ('date', 'datetime', 'datetime2', 'smalldatetime', 'datetimeoffset', 'time') THEN 'date'
            WHEN DATA_TYPE IN ('varchar', 'nvarchar', 'varbinary', 'text', 'ntext', 'image', 'xml', 'binary') THEN 'lob'
        END AS TypeGroup
    FROM INFORMATION_SCHEMA.COLUMNS
    WHERE TABLE_SCHEMA = @TableSchema
        AND TABLE_NAME = @TableName) AS c
WHERE (c.TypeGroup = 'text' AND @TextCol = 1)
    OR (c.TypeGroup = 'numeric' AND @NumCol = 1)
    OR (c.TypeGroup = 'date' AND @DateCol = 1)
    OR (c.TypeGroup = 'lob' AND @LobCol = 1);
