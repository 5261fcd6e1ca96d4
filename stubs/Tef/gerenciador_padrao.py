#!/usr/bin/env python3
# Stand-in for the TEF "Gerenciador Padrão" (the TEF manager program of the IntPos file exchange),
# not the real thing: no card, pinpad or acquirer. It watches <req>/IntPos.001 and answers every
# request in <resp>: IntPos.STS (header and id echoed), then, except for CNF, IntPos.001 with the
# transaction result (status 0 = approved, or the status given as third argument).
# Usage: gerenciador_padrao.py REQ_DIR RESP_DIR [STATUS]
import os, sys, time
from datetime import datetime

req_dir, resp_dir = sys.argv[1], sys.argv[2]
status = sys.argv[3] if len(sys.argv) > 3 else "0"
pedido = os.path.join(req_dir, "IntPos.001")
nsu = int(time.time()) % 1000000


def escreve(nome, linhas):
    # Written under another name and renamed, so the client never reads half a file.
    tmp = os.path.join(resp_dir, nome + ".tmp")
    with open(tmp, "w", encoding="latin-1", newline="\r\n") as f:
        f.write("\n".join(linhas) + "\n")
    os.replace(tmp, os.path.join(resp_dir, nome))


def le(caminho):
    campos = {}
    with open(caminho, encoding="latin-1") as f:
        for linha in f:
            if "=" in linha:
                codigo, valor = linha.split("=", 1)
                campos[codigo.strip()] = valor.strip()
    return campos


while True:
    if not os.path.exists(pedido):
        time.sleep(0.1)
        continue
    time.sleep(0.2)  # lets the client finish writing
    campos = le(pedido)
    os.remove(pedido)
    header, ident = campos.get("000-000", ""), campos.get("001-000", "")
    escreve("IntPos.STS", ["000-000 = " + header, "001-000 = " + ident, "999-999 = 0"])
    if header in ("CNF", "ATV"):
        continue
    nsu += 1
    agora = datetime.now()
    valor = campos.get("003-000", "0,00")
    resposta = ["000-000 = " + header, "001-000 = " + ident]
    if "002-000" in campos:
        resposta.append("002-000 = " + campos["002-000"])
    resposta += ["003-000 = " + valor, "009-000 = " + status]
    if status == "0":
        comprovante = ["GERENCIADOR PADRAO (STAND-IN)", header + " APROVADA", "VALOR: R$ " + valor,
                       "NSU: %06d" % nsu]
        resposta += ["010-000 = VISA", "010-003 = 00001", "012-000 = %06d" % nsu, "013-000 = %06d" % (nsu * 7 % 1000000),
                     "022-000 = " + agora.strftime("%d%m%Y"), "023-000 = " + agora.strftime("%H%M%S"),
                     "027-000 = " + ident, "028-000 = %d" % len(comprovante)]
        resposta += ['029-%03d = "%s"' % (i + 1, l) for i, l in enumerate(comprovante)]
        resposta.append("030-000 = TRANSACAO APROVADA")
    else:
        resposta.append("030-000 = TRANSACAO NEGADA")
    resposta.append("999-999 = 0")
    escreve("IntPos.001", resposta)
