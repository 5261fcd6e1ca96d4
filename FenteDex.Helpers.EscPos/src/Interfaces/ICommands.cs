using FenteDex.Helpers.EscPos.Interfaces.Commands;

namespace FenteDex.Helpers.EscPos.Interfaces
{
    /// <summary>
    /// Gathers the command builders of one printer dialect. Each returns bytes to pass to a
    /// printer's Write.
    /// </summary>
    public interface ICommands
    {
        byte[] Initialize();

        IBarCodeCommands BarCodeCommands { get; }

        ICharacterCommands CharacterCommands { get; }

        IImageCommands ImageCommands { get; }

        ILineSpacingCommands LineSpacing { get; }

        IPositionCommands PostionCommands { get; }

        IPrintCommands PrintCommands { get; }

        IQrCodeCommands QrCodeCommands { get; }
    }
}
