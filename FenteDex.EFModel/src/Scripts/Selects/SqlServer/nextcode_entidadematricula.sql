SELECT ISNULL(MAX(TRY_CAST(en.ent01_matricula AS INT)), 0) + 1
  FROM dbo.ent01_entidades en
