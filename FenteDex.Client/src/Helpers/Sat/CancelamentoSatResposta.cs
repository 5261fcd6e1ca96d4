/*
 * Turns a SAT return string, which the base class splits into RetornoLst, into a cancellation
 * result. The constructor fills Resposta with the deserialized CFeCanc, the QR code text and the
 * decoded XML, all from the list fields.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

using FenteDex.BaseModels.Leiautes.CFe.Cancelamento;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using FenteDex.Helpers.DFe.Sat.Utils.Extensions;

using Extensions = FenteDex.Helpers.DFe.Sat.Utils.Extensions.Extensions;

namespace FenteDex.Client.Helpers.Sat
{
  public sealed class CancelamentoSatResposta : SatResposta, INotifyPropertyChanged
  {
    public CancelamentoSatResposta(string retorno, string comando, Encoding encoding) : 
      base(retorno, comando, encoding)
    {
      // Any other return code, or fewer than twelve fields, leaves Resposta null. Index 11 is the
      // highest field read below.
      if (this.CodigoDeRetorno != 7000 || this.RetornoLst.Count < 12)
        return;
      this.Resposta = new RespostaCancelamento();
      // Field 6 holds base64 XML that is deserialized into CFeCanc.
      using (MemoryStream input = new MemoryStream(System.Convert.FromBase64String(this.RetornoLst[6])))
        this.Resposta.Cancelamento = (CFeCanc) XmlHelper.UnSerializer(input.ToXml(), typeof (CFeCanc));
      // Joins field 8 reduced to digits, then fields 7, 9, 10 and 11, separated by pipes.
      this.Resposta.QRCode = this.RetornoLst[8].ToOnlyNumbers() + "|" + this.RetornoLst[7] + "|" + this.RetornoLst[9] + "|" + this.RetornoLst[10] + "|" + this.RetornoLst[11];
      this.Resposta.Xml = Extensions.ToDecodeBase64(this.RetornoLst[6]);
    }

    public RespostaCancelamento Resposta { get; private set; }

    public event PropertyChangedEventHandler PropertyChanged;
  }
}
