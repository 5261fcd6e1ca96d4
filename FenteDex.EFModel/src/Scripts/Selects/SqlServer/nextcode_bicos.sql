SELECT ISNULL(MAX(TRY_CAST(cb.cmb02_numero AS INT)), 0) + 1
  FROM dbo.cmb02_bicos cb
 INNER JOIN dbo.cmb01_bombas cbb ON cbb.cmb01_id = cb.cmb01_id
 WHERE cbb.ent01_empresaid = @empresaid
