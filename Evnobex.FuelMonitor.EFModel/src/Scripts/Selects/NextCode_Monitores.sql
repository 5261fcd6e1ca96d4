SELECT MAX(TRY_CAST(fm.fmr02_codigo AS INT)) + 1
  FROM fmr.fmr02_monitorescombustivel fm WITH(NOLOCK)
