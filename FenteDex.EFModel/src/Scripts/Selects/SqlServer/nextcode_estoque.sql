SELECT ISNULL(MAX(TRY_CAST(ee.est01_codigo AS INT)), 0) + 1
  FROM dbo.est01_estoques ee
 WHERE ee.ent01_empresaid = @empresaid
