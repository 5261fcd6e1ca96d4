-- Trigger de payload do mapeamento {MAP_ID} ({TIPO_INTEGRACAO}) na tabela {TABLE_NAME}: cada registro
-- incluído, alterado ou excluído vira um job do Hangfire no banco do DataTrack ({DATABASENAME}), que
-- executa PublisherServices.HandleMapTrigger(mapid, regid, action, tipointegracao). O regid é a chave
-- primária do registro, com os valores separados por vírgula quando a chave é composta.
CREATE TRIGGER {TABLE_CODE} ON {TABLE_NAME}
AFTER INSERT, UPDATE, DELETE
AS
BEGIN
    SET NOCOUNT ON;
    {DASH_STAMP_VERIFY}

    DECLARE @acao VARCHAR(14) = CASE WHEN EXISTS (SELECT 1 FROM inserted) THEN 'ADD_OR_UPDATE' ELSE 'DELETE' END;

    SELECT * INTO #dtk_registros FROM inserted WHERE @acao = 'ADD_OR_UPDATE' {TRIGGER_FILTER}
    UNION ALL
    SELECT * FROM deleted WHERE @acao = 'DELETE' {TRIGGER_FILTER};

    DECLARE @chave NVARCHAR(MAX);
    SELECT @chave = STRING_AGG(CAST('CAST(' + QUOTENAME(c.name) + ' AS NVARCHAR(100))' AS NVARCHAR(MAX)), ' + '','' + ') WITHIN GROUP (ORDER BY ic.key_ordinal)
    FROM sys.indexes i
    INNER JOIN sys.index_columns ic ON ic.object_id = i.object_id AND ic.index_id = i.index_id
    INNER JOIN sys.columns c ON c.object_id = ic.object_id AND c.column_id = ic.column_id
    WHERE i.object_id = OBJECT_ID('{TABLE_NAME}') AND i.is_primary_key = 1;

    CREATE TABLE #dtk_ids (regid NVARCHAR(400));
    DECLARE @sql NVARCHAR(MAX) = N'INSERT INTO #dtk_ids (regid) SELECT DISTINCT ' + @chave + N' FROM #dtk_registros';
    EXEC sp_executesql @sql;

    DECLARE @jobs TABLE (Id BIGINT);
    DECLARE @agora DATETIME = GETUTCDATE();

    INSERT INTO [{DATABASENAME}].[hfr].[Job] (StateName, InvocationData, Arguments, CreatedAt)
    OUTPUT inserted.Id INTO @jobs
    SELECT 'Enqueued',
           '{"Type":"Evnobex.DataTrack.Repository.Services.PublisherServices, Evnobex.DataTrack","Method":"HandleMapTrigger","ParameterTypes":"[\"System.String\",\"System.String\",\"System.String\",\"System.String\"]","Arguments":null}',
           '["' + STRING_ESCAPE('"' + STRING_ESCAPE({MAP_ENT}, 'json') + '"', 'json')
               + '","' + STRING_ESCAPE('"' + STRING_ESCAPE(r.regid, 'json') + '"', 'json')
               + '","' + STRING_ESCAPE('"' + @acao + '"', 'json')
               + '","' + STRING_ESCAPE('"' + STRING_ESCAPE('{TIPO_INTEGRACAO}', 'json') + '"', 'json') + '"]',
           @agora
    FROM #dtk_ids r;

    INSERT INTO [{DATABASENAME}].[hfr].[State] (JobId, Name, CreatedAt, Data)
    SELECT Id, 'Enqueued', @agora, '{"EnqueuedAt":"' + CONVERT(VARCHAR(30), @agora, 126) + 'Z","Queue":"default"}' FROM @jobs;

    UPDATE j SET StateId = s.Id
    FROM [{DATABASENAME}].[hfr].[Job] j
    INNER JOIN @jobs n ON n.Id = j.Id
    INNER JOIN [{DATABASENAME}].[hfr].[State] s ON s.JobId = j.Id;

    INSERT INTO [{DATABASENAME}].[hfr].[JobQueue] (JobId, Queue) SELECT Id, 'default' FROM @jobs;
END
