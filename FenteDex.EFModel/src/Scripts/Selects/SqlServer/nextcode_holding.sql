SELECT ISNULL(MAX(TRY_CAST(en.ent01_codigo AS INT)), 0) + 1
  FROM dbo.ent01_entidades en
 INNER JOIN dbo.rel01_ent01xtip01 re ON re.ent01_id = en.ent01_id AND re.tip01_id = 'HLD'
