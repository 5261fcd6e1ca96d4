SELECT ISNULL(MAX(TRY_CAST(cc.fin07_codigo AS BIGINT)), 0) + 1
  FROM dbo.fin07_contascorrentes cc
  LEFT JOIN dbo.rel01_ent01xtip01 re ON re.fin07_controleid = cc.fin07_id
 WHERE cc.fin07_tipo = @Tipo @CustomWHERE
