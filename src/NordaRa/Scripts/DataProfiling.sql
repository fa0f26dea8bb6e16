-- Column profile of one table (DashboardModel.FetchColumnProfile). DashboardModel replaces each
-- placeholder (a name between double underscores) with a literal: a quoted, escaped string for
-- the schema and table, 0 or 1 for the switches, a plain number for each threshold. Column and
-- table names reach the dynamic SQL only through QUOTENAME; values of the table never become SQL text.
-- Three result sets: one row per profiled column; the value distribution of the columns that
-- are not large objects; the value distribution of the large objects.
SET NOCOUNT ON;

DECLARE @TableSchema sysname = N__TABLE_SCHEMA__;
DECLARE @TableName sysname = N__TABLE_NAME__;
DECLARE @TextCol bit = __TextCol__;
DECLARE @NumCol bit = __NumCol__;
DECLARE @DateCol bit = __DateCol__;
DECLARE @LobCol bit = __LobCol__;
DECLARE @AdvancedAnalysis bit = __AdvancedAnalysis__;
DECLARE @DistinctValuesMinimum bigint = __DistinctValuesMinimum__;
DECLARE @BoundaryPercent decimal(18, 2) = __BoundaryPercent__;
DECLARE @NullBoundaryPercent decimal(18, 2) = __NullBoundaryPercent__;
DECLARE @DataTypePercentage decimal(18, 2) = __DataTypePercentage__;

-- Sparse thresholds (% of NULLs) per data type; a type without one gets no sparse comment.
DECLARE @SparseThreshold TABLE (DataType sysname PRIMARY KEY, Threshold decimal(18, 2));
INSERT INTO @SparseThreshold (DataType, Threshold)
VALUES ('char', __CharValue__), ('varchar', __VarcharValue__), ('nchar', __NcharValue__), ('nvarchar', __NvarcharValue__),
    ('binary', __BinaryValue__), ('varbinary', __VarBinaryValue__), ('varchar(max)', __VarcharMaxValue__),
    ('nvarchar(max)', __NvarcharMaxValue__), ('varbinary(max)', __VarBinaryMaxValue__), ('text', __TextValue__),
    ('ntext', __NTextValue__), ('xml', __XmlValue__), ('tinyint', __TinyintValue__), ('smallint', __SmallintValue__),
    ('int', __IntValue__), ('bigint', __BigintValue__), ('decimal', __DecimalValue__), ('numeric', __NumericValue__),
    ('smallmoney', __SmallMoneyValue__), ('money', __MoneyValue__), ('float', __FloatValue__), ('real', __RealValue__),
    ('datetime', __DateTimeValue__), ('datetime2', __DateTime2Value__), ('smalldatetime', __SmallDateTimeValue__),
    ('date', __DateValue__);

-- The profiled columns: those of the data-type groups switched on.
CREATE TABLE #Columns (
    ORDINAL_POSITION int NOT NULL PRIMARY KEY,
    COLUMN_NAME sysname NOT NULL,
    DATA_TYPE sysname NOT NULL,
    columndataLength int NULL,
    datatype nvarchar(128) COLLATE DATABASE_DEFAULT NOT NULL, -- joined to @SparseThreshold
    IS_NULLABLE varchar(3) NOT NULL,
    TypeGroup varchar(7) NOT NULL,
    IsLob bit NOT NULL);

INSERT INTO #Columns (ORDINAL_POSITION, COLUMN_NAME, DATA_TYPE, columndataLength, datatype, IS_NULLABLE, TypeGroup, IsLob)
SELECT c.ORDINAL_POSITION, c.COLUMN_NAME, c.DATA_TYPE, c.CHARACTER_MAXIMUM_LENGTH, c.datatype, c.IS_NULLABLE, c.TypeGroup,
    CASE WHEN c.datatype IN ('varchar(max)', 'nvarchar(max)', 'varbinary(max)', 'text', 'ntext', 'image', 'xml') THEN 1 ELSE 0 END
FROM (
    SELECT ORDINAL_POSITION, COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, IS_NULLABLE,
        DATA_TYPE + CASE WHEN CHARACTER_MAXIMUM_LENGTH = -1 AND DATA_TYPE IN ('varchar', 'nvarchar', 'varbinary') THEN '(max)' ELSE '' END AS datatype,
        CASE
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

-- N, the table's row count.
DECLARE @QuotedTable nvarchar(517) = QUOTENAME(@TableSchema) + N'.' + QUOTENAME(@TableName);
DECLARE @RowCount bigint;
DECLARE @Sql nvarchar(max) = N'SELECT @RowCount = COUNT_BIG(*) FROM ' + @QuotedTable + N';';
EXEC sp_executesql @Sql, N'@RowCount bigint OUTPUT', @RowCount = @RowCount OUTPUT;

CREATE TABLE #Profile (
    ORDINAL_POSITION int NOT NULL PRIMARY KEY,
    NoNulls bigint NULL,
    MinData nvarchar(4000) NULL,
    MaxData nvarchar(4000) NULL,
    AvgData nvarchar(4000) NULL,
    MinDataLength bigint NULL,
    MaxDataLength bigint NULL,
    AvgDataLength decimal(19, 2) NULL,
    NoZeroLength bigint NULL,
    NoIsNumeric bigint NULL,
    NoIsDate bigint NULL,
    NoDistinct bigint NULL,
    MinDate datetime2 NULL,
    MaxDate datetime2 NULL,
    MinDateOffset datetimeoffset NULL,
    MaxDateOffset datetimeoffset NULL,
    MinTime time NULL,
    MaxTime time NULL,
    NoDateWithHourminuteSecond bigint NULL,
    NoDateWithSecond bigint NULL);

CREATE TABLE #Distribution (
    ORDINAL_POSITION int NOT NULL,
    IsLob bit NOT NULL,
    DomainName sysname NOT NULL,
    DomainElement nvarchar(max) NULL,
    DomainCounter bigint NOT NULL);

-- Profile each column with one query; each expression below is NULL where it does not apply
-- to the column's type, and the query then selects NULL in its place.
DECLARE @Ordinal int = 0;
DECLARE @ColumnName sysname;
DECLARE @DataType sysname;
DECLARE @TypeGroup varchar(7);
DECLARE @IsLob bit;
DECLARE @Column nvarchar(1000);     -- the quoted column
DECLARE @Ordered nvarchar(1000);    -- a value with a smallest and largest (text and numbers; bit read as a number)
DECLARE @Number nvarchar(1000);     -- a number to average
DECLARE @Style nvarchar(10);        -- the style that converts float and real to text without losing digits
DECLARE @Chars nvarchar(1000);      -- character data, text and ntext cast to a max type
DECLARE @Length nvarchar(1000);     -- the length of a value: LEN for characters, DATALENGTH for bytes
DECLARE @Comparable nvarchar(1000); -- a value that can be compared, for DISTINCT and GROUP BY
DECLARE @Date nvarchar(1000);       -- date, datetime, datetime2, smalldatetime
DECLARE @Offset nvarchar(1000);     -- datetimeoffset
DECLARE @Time nvarchar(1000);       -- time
DECLARE @DateTime nvarchar(1000);   -- a value with a time of day
DECLARE @Element nvarchar(1000);    -- a grouped value as text, for the value distribution

WHILE 1 = 1
BEGIN
    SET @ColumnName = NULL;
    SELECT TOP (1) @Ordinal = ORDINAL_POSITION, @ColumnName = COLUMN_NAME, @DataType = DATA_TYPE, @TypeGroup = TypeGroup, @IsLob = IsLob
    FROM #Columns
    WHERE ORDINAL_POSITION > @Ordinal
    ORDER BY ORDINAL_POSITION;
    IF @ColumnName IS NULL
        BREAK;

    SET @Column = QUOTENAME(@ColumnName);
    SET @Number = CASE WHEN @TypeGroup <> 'numeric' THEN NULL
        WHEN @DataType = 'bit' THEN N'CAST(' + @Column + N' AS tinyint)'
        ELSE @Column END;
    SET @Ordered = CASE WHEN @TypeGroup = 'text' THEN @Column ELSE @Number END;
    SET @Style = CASE WHEN @DataType IN ('float', 'real') THEN N', 2' ELSE N'' END;
    SET @Chars = CASE WHEN @DataType IN ('char', 'varchar', 'nchar', 'nvarchar') THEN @Column
        WHEN @DataType = 'text' THEN N'CAST(' + @Column + N' AS varchar(max))'
        WHEN @DataType = 'ntext' THEN N'CAST(' + @Column + N' AS nvarchar(max))' END;
    SET @Length = CASE WHEN @Chars IS NOT NULL THEN N'LEN(' + @Chars + N')'
        WHEN @DataType = 'xml' THEN N'LEN(CAST(' + @Column + N' AS nvarchar(max)))'
        WHEN @DataType IN ('binary', 'varbinary', 'image') THEN N'DATALENGTH(' + @Column + N')' END;
    SET @Comparable = CASE @DataType
        WHEN 'text' THEN N'CAST(' + @Column + N' AS varchar(max))'
        WHEN 'ntext' THEN N'CAST(' + @Column + N' AS nvarchar(max))'
        WHEN 'xml' THEN N'CAST(' + @Column + N' AS nvarchar(max))'
        WHEN 'image' THEN N'CAST(' + @Column + N' AS varbinary(max))'
        ELSE @Column END;
    SET @Date = CASE WHEN @DataType IN ('date', 'datetime', 'datetime2', 'smalldatetime') THEN @Column END;
    SET @Offset = CASE WHEN @DataType = 'datetimeoffset' THEN @Column END;
    SET @Time = CASE WHEN @DataType = 'time' THEN @Column END;
    SET @DateTime = CASE WHEN @DataType IN ('datetime', 'datetime2', 'smalldatetime', 'datetimeoffset') THEN @Column END;

    SET @Sql = CONVERT(nvarchar(max), N'INSERT INTO #Profile (ORDINAL_POSITION, NoNulls, MinData, MaxData, AvgData, MinDataLength, MaxDataLength, AvgDataLength, NoZeroLength, NoIsNumeric, NoIsDate, NoDistinct, MinDate, MaxDate, MinDateOffset, MaxDateOffset, MinTime, MaxTime, NoDateWithHourminuteSecond, NoDateWithSecond) SELECT @Ordinal, ')
        + N'COUNT_BIG(CASE WHEN ' + @Column + N' IS NULL THEN 1 END), '
        + ISNULL(N'CONVERT(nvarchar(4000), MIN(' + @Ordered + N')' + @Style + N'), CONVERT(nvarchar(4000), MAX(' + @Ordered + N')' + @Style + N'), ', N'NULL, NULL, ')
        + ISNULL(N'CONVERT(nvarchar(4000), AVG(CAST(' + @Number + N' AS float)), 2), ', N'NULL, ')
        + ISNULL(N'MIN(' + @Length + N'), MAX(' + @Length + N'), AVG(CAST(' + @Length + N' AS decimal(19, 2))), COUNT_BIG(CASE WHEN ' + @Length + N' = 0 THEN 1 END), ', N'NULL, NULL, NULL, NULL, ')
        + ISNULL(N'COUNT_BIG(CASE WHEN ISNUMERIC(' + @Chars + N') = 1 THEN 1 END), COUNT_BIG(CASE WHEN ISDATE(CAST(' + @Chars + N' AS nvarchar(4000))) = 1 THEN 1 END), ', N'NULL, NULL, ')
        + N'COUNT_BIG(DISTINCT ' + @Comparable + N'), '
        + ISNULL(N'CAST(MIN(' + @Date + N') AS datetime2), CAST(MAX(' + @Date + N') AS datetime2), ', N'NULL, NULL, ')
        + ISNULL(N'MIN(' + @Offset + N'), MAX(' + @Offset + N'), ', N'NULL, NULL, ')
        + ISNULL(N'MIN(' + @Time + N'), MAX(' + @Time + N'), ', N'NULL, NULL, ')
        + ISNULL(N'COUNT_BIG(CASE WHEN CAST(' + @DateTime + N' AS time) <> ''00:00'' THEN 1 END), COUNT_BIG(CASE WHEN DATEPART(second, ' + @DateTime + N') <> 0 THEN 1 END)', N'NULL, NULL')
        + N' FROM ' + @QuotedTable + N';';
    EXEC sp_executesql @Sql, N'@Ordinal int', @Ordinal = @Ordinal;

    IF @AdvancedAnalysis = 1
    BEGIN
        -- The 50 most frequent values; binary and varbinary are cast to varchar, which DashboardModel
        -- turns back into hex; image, which it passes through, is given as hex text (0x...) here.
        SET @Element = CASE
            WHEN @DataType IN ('binary', 'varbinary') THEN N'CAST(DomainValue AS varchar(max))'
            WHEN @DataType = 'image' THEN N'CONVERT(varchar(max), DomainValue, 1)'
            WHEN @DataType IN ('float', 'real') THEN N'CONVERT(nvarchar(max), DomainValue, 2)'
            WHEN @DataType IN ('datetime', 'smalldatetime') THEN N'CONVERT(nvarchar(max), DomainValue, 121)'
            ELSE N'CONVERT(nvarchar(max), DomainValue)' END;
        SET @Sql = CONVERT(nvarchar(max), N'INSERT INTO #Distribution (ORDINAL_POSITION, IsLob, DomainName, DomainElement, DomainCounter) SELECT TOP (50) @Ordinal, @IsLob, @ColumnName, ')
            + @Element + N', COUNT_BIG(*) FROM (SELECT ' + @Comparable + N' AS DomainValue FROM ' + @QuotedTable
            + N') AS v GROUP BY DomainValue ORDER BY COUNT_BIG(*) DESC;';
        EXEC sp_executesql @Sql, N'@Ordinal int, @IsLob bit, @ColumnName sysname', @Ordinal = @Ordinal, @IsLob = @IsLob, @ColumnName = @ColumnName;
    END
END

-- 1. One row per profiled column, in column order; the first six columns are read by position.
SELECT @TableSchema AS TABLE_SCHEMA, @TableName AS TABLE_NAME, c.COLUMN_NAME, c.ORDINAL_POSITION, c.columndataLength, c.datatype,
    c.IS_NULLABLE,
    p.NoNulls, n.PercentageNulls,
    p.MinData, p.MaxData, p.AvgData,
    p.MinDataLength, p.MaxDataLength, p.AvgDataLength,
    p.NoZeroLength, CAST(p.NoZeroLength * f.Factor AS decimal(5, 2)) AS PercentageZeroLength,
    p.NoIsNumeric, CAST(p.NoIsNumeric * f.Factor AS decimal(5, 2)) AS PercentageIsNumeric,
    p.NoIsDate, CAST(p.NoIsDate * f.Factor AS decimal(5, 2)) AS PercentageIsDate,
    p.NoDistinct, CAST(p.NoDistinct * f.Factor AS decimal(5, 2)) AS PercentageDistinct,
    p.MinDate, p.MaxDate, p.MinDateOffset, p.MaxDateOffset, p.MinTime, p.MaxTime,
    p.NoDateWithHourminuteSecond, CAST(p.NoDateWithHourminuteSecond * f.Factor AS decimal(5, 2)) AS PercentageDateWithHMS,
    p.NoDateWithSecond, CAST(p.NoDateWithSecond * f.Factor AS decimal(5, 2)) AS PercentageDateWithSecond,
    CONCAT(
        CASE WHEN n.PercentageNulls >= s.Threshold
            THEN 'NULLs are ' + CONVERT(varchar(10), n.PercentageNulls) + '% of the rows, at or above the sparse threshold of '
                + CONVERT(varchar(20), s.Threshold) + '% for ' + c.datatype + ': the column is a candidate for a SPARSE column. ' END,
        CASE WHEN n.PercentageNulls >= @NullBoundaryPercent
            THEN 'NULLs are ' + CONVERT(varchar(10), n.PercentageNulls) + '% of the rows, at or above the threshold of '
                + CONVERT(varchar(20), @NullBoundaryPercent) + '% for NULLs: a possible anomaly. ' END,
        CASE WHEN c.TypeGroup = 'text' AND v.NonNulls > 0 AND p.NoIsNumeric * 100.0 >= v.NonNulls * (100 - @DataTypePercentage)
            THEN 'Numeric values are ' + CONVERT(varchar(10), CAST(100.0 * p.NoIsNumeric / v.NonNulls AS decimal(5, 2)))
                + '% of the non-NULL values, within the variance of ' + CONVERT(varchar(20), @DataTypePercentage)
                + '% for other data types: the column is a candidate for a numeric data type. ' END,
        CASE WHEN c.TypeGroup = 'text' AND v.NonNulls > 0 AND p.NoIsDate * 100.0 >= v.NonNulls * (100 - @DataTypePercentage)
            THEN 'Date values are ' + CONVERT(varchar(10), CAST(100.0 * p.NoIsDate / v.NonNulls AS decimal(5, 2)))
                + '% of the non-NULL values, within the variance of ' + CONVERT(varchar(20), @DataTypePercentage)
                + '% for other data types: the column is a candidate for a date data type. ' END,
        CASE WHEN c.TypeGroup = 'text' AND @RowCount > @DistinctValuesMinimum AND p.NoDistinct <= @DistinctValuesMinimum
            THEN 'The column has ' + CONVERT(varchar(20), p.NoDistinct) + ' distinct values in ' + CONVERT(varchar(20), @RowCount)
                + ' rows, at most the minimum of ' + CONVERT(varchar(20), @DistinctValuesMinimum)
                + ' for a reference table: the column is a candidate for a reference table. ' END,
        CASE WHEN @AdvancedAnalysis = 1 AND t.TopCounter * f.Factor >= @BoundaryPercent
            THEN 'One value is held by ' + CONVERT(varchar(10), CAST(t.TopCounter * f.Factor AS decimal(5, 2)))
                + '% of the rows, at or above the threshold of ' + CONVERT(varchar(20), @BoundaryPercent)
                + '% for anomalies: a possible anomaly. ' END) AS DataTypeComments
FROM #Columns AS c
INNER JOIN #Profile AS p ON p.ORDINAL_POSITION = c.ORDINAL_POSITION
LEFT JOIN @SparseThreshold AS s ON s.DataType = c.datatype
CROSS APPLY (SELECT 100.0 / NULLIF(@RowCount, 0) AS Factor) AS f
CROSS APPLY (SELECT CAST(p.NoNulls * f.Factor AS decimal(5, 2)) AS PercentageNulls) AS n
CROSS APPLY (SELECT @RowCount - p.NoNulls AS NonNulls) AS v
OUTER APPLY (SELECT MAX(d.DomainCounter) AS TopCounter FROM #Distribution AS d
    WHERE d.ORDINAL_POSITION = c.ORDINAL_POSITION AND d.DomainElement IS NOT NULL) AS t
ORDER BY c.ORDINAL_POSITION;

-- 2. The value distribution of the profiled columns that are not large objects, most frequent first.
SELECT d.DomainName, d.DomainElement, d.DomainCounter, CAST(d.DomainCounter * 100.0 / NULLIF(@RowCount, 0) AS decimal(5, 2)) AS DomainPercent
FROM #Distribution AS d
WHERE d.IsLob = 0
ORDER BY d.ORDINAL_POSITION, d.DomainCounter DESC;

-- 3. The value distribution of the large objects.
SELECT d.DomainName, d.DomainElement, d.DomainCounter, CAST(d.DomainCounter * 100.0 / NULLIF(@RowCount, 0) AS decimal(5, 2)) AS DomainPercent
FROM #Distribution AS d
WHERE d.IsLob = 1
ORDER BY d.ORDINAL_POSITION, d.DomainCounter DESC;
