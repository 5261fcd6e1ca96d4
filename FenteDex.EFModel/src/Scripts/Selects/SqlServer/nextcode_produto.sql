SELECT ISNULL(MAX(TRY_CAST(pp.prd01_codigo AS INT)), 0) + 1
  FROM dbo.prd01_produtos pp
