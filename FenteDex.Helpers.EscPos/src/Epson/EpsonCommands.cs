/*
 * Gathers the Epson command groups behind one ICommands object and adds ESC @, which resets the
 * printer to its power-on settings.
 */
using FenteDex.Helpers.EscPos.Epson.Commands;
using FenteDex.Helpers.EscPos.Interfaces;
using FenteDex.Helpers.EscPos.Interfaces.Commands;

namespace FenteDex.Helpers.EscPos.Epson
{
    public class EpsonCommands : BaseCommands, ICommands
    {
        public byte[] Initialize()
        {
            return new byte[] { ESC, (byte)0x40 };
        }

        /// <summary>
        /// Each read of these properties builds a new instance rather than returning a cached one.
        /// </summary>
        public IBarCodeCommands BarCodeCommands => new BarCodeCommands();

        public ICharacterCommands CharacterCommands => new CharacterCommands();

        public IImageCommands ImageCommands => new ImageCommands();

        public ILineSpacingCommands LineSpacing => new LineSpacingCommands();

        public IPositionCommands PostionCommands => new PositonCommands();

        public IPrintCommands PrintCommands => new PrintCommands();

        public IQrCodeCommands QrCodeCommands => new QrCodeCommands();
    }
}
