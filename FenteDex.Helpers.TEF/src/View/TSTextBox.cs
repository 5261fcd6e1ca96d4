/*
 * A WinForms TextBox subclass that masks input as it is typed, then reformats and validates it
 * when focus leaves, according to a chosen format type and an optional numeric range. The
 * constructor attaches its own handlers, so Enter, the key events, TextChanged, Validating and
 * Leave drive all behaviour without outside wiring. Enter strips display formatting (through
 * ClipText) so the raw value can be edited. KeyPress and KeyUp insert mask literals or group and
 * decimal separators, and Validating normalises the text, applies the final display format, checks
 * bounds and reports failures through a per-instance ErrorProvider. The mask flags and the saved
 * label styling are shared between handlers and depend on the order in which Windows raises
 * KeyDown, KeyPress and KeyUp.
 */
using System;
using System.ComponentModel;
#pragma warning disable
using System.ComponentModel.Design;
#pragma warning restore
using System.Drawing;
using System.Windows.Forms;
using FenteDex.Library.Extensions;

namespace FenteDex.Helpers.Tef.View
{
    /// <summary>
    /// Setting Format overwrites EditMask, MaxLength, TextAlign, DefaultText and sometimes
    /// ValueBounds, and setting ValueBounds can change NumbersOfDecimals and AllowNegativeNumbers.
    /// Set Format first and the finer properties after it, or the later setters undo the earlier
    /// ones.
    /// </summary>
    [Designer(typeof(TSTextBoxActionListCollection))]
    public sealed class TSTextBox : TextBox
    {
        /// <summary>
        /// With the handlers attached here, every instance masks and validates itself.
        /// ShortcutsEnabled keeps Ctrl shortcuts working, and the KeyDown and KeyPress handlers
        /// make room for them through _canSetMaskEdition.
        /// </summary>
        public TSTextBox()
        {
            ShortcutsEnabled = true;
            SetHandlers();
        }

        /// <summary>
        /// Chooses which masking branch KeyPress takes, which reformatting case Validating applies,
        /// and which defaults the Format setter applies.
        /// </summary>
        public enum TSTextBoxFormatType
        {
            None,
            CPF,
            CNPJ,
            /// <summary>
            /// Accepts either document type, picked in Validating by whether the raw text has 11 or
            /// 14 characters.
            /// </summary>
            CPF_CNPJ,
            CEP,
            Date,
            Time,
            /// <summary>
            /// Shown through the "N" numeric format with NumbersOfDecimals decimals.
            /// </summary>
            Standard,
            Currency,
            Percent,
            OnlyNumbers,
            /// <summary>
            /// Pads on the left with zeros up to MaxLength when validated.
            /// </summary>
            LeftZero,
            PhoneNumber,
            Upper,
            Lower,
            ProperCase,
            /// <summary>
            /// Validating strips special characters and, for numeric text, puts a dash before the
            /// last digit.
            /// </summary>
            AgencyOrAccount
        }

        /// <summary>
        /// Selects the range that Validating checks ClipText against; each predefined member fills
        /// ValueBoundsMin and ValueBoundsMax through SetValueBounds.
        /// </summary>
        public enum TSTextBoxValueBounds
        {
            None,
            Byte,
            Int16,
            Int32,
            Int64,
            UInt16,
            UInt32,
            UInt64,
            Decimal,
            Double,
            Single,
            /// <summary>
            /// Has no case in SetValueBounds, so it keeps whatever ValueBoundsMin and
            /// ValueBoundsMax were set to; the range check runs only when both hold numeric text.
            /// </summary>
            Custom
        }

        private bool _autoEnter = true;

        private bool _autoNavigate = true;

        private bool _autoSelect = true;

        private bool _allowSpecialSymbols = true;

        private bool _allowDecimals = true;

        /// <summary>
        /// Applied to the box's own text while it has focus, only when a FocusLabel is assigned.
        /// </summary>
        private Color _focusForeColor = Color.DarkRed;

        /// <summary>
        /// Optional label whose style changes on focus and whose text carries the mandatory flag.
        /// </summary>
        private Label _focusLabel;

        private Color _focusLabelForeColor = Color.Blue;

        private bool _focusLabelBold = true;

        private bool _focusLabelUnderline = true;

        private bool _mandatoryFill;

        /// <summary>
        /// Appended to the FocusLabel text when MandatoryFill is on, and stripped from it before
        /// any re-append, so the flag never doubles.
        /// </summary>
        private string _mandatoryFillFlag = " (*)";

        /// <summary>
        /// Shown by _IsAnyMandatoryFieldEmpty on every empty mandatory sibling, not only on this
        /// box.
        /// </summary>
        private string _mandatoryFillMessage = "Este campo não pode ficar vazio!";

        /// <summary>
        /// Decimal places used by the Standard, Currency and Percent formats, by the live separator
        /// mask and by ClipText for Percent.
        /// </summary>
        private byte _numbersOfDecimals = 2;

        private TSTextBoxValueBounds _valueBounds;

        /// <summary>
        /// Kept as strings so they can show in the error message unchanged; an empty string turns
        /// off the Custom range check.
        /// </summary>
        private string _valueBoundsMax = "";

        private string _valueBoundsMin = "";

        /// <summary>
        /// Each digit in the mask is a placeholder and any other character is a literal that
        /// SetMaskEdition_EditMask inserts at the caret. Its length also selects a two-digit year
        /// (8) or a time without seconds (5).
        /// </summary>
        private string _editMask = "";

        /// <summary>
        /// Used in Validating when the text is blank; the tokens "$date" and "$time" are replaced
        /// by the current date or time.
        /// </summary>
        private string _defaultText = "";

        /// <summary>
        /// One provider per instance, so clearing it removes only this box's error icon.
        /// </summary>
        private readonly ErrorProvider _oError = new ErrorProvider();
        

        /// <summary>
        /// Styles saved on Enter and restored on Leave, so Enter must run before Leave for the
        /// restore to be correct.
        /// </summary>
        private Color _oldFocusForeColor;

        private Color _oldFocusLabelForeColor;

        private bool _oldFocusLabelBold;

        private bool _oldFocusLabelUnderline;
        
        
        /// <summary>
        /// Set when Backspace, or Delete inside the text, is pressed, and consumed by KeyUp after
        /// the character is gone. While it is set, SetMaskEdition_Standard uses full-length offsets
        /// and keeps the caret in place, and SetMaskEdition skips edit-mask insertion.
        /// </summary>
        private bool _mustReSetMaskEdition;

        private TSTextBoxFormatType _format;

        /// <summary>
        /// Cleared by KeyDown when Ctrl is held, so the KeyPress of a shortcut such as Ctrl+V is
        /// not masked or rejected; the next KeyPress sets it back to true.
        /// </summary>
        private bool _canSetMaskEdition = true;
        
        

        /// <summary>
        /// Subscribed once from the constructor; calling it again would attach every handler twice.
        /// </summary>
        private void SetHandlers()
        {
            Enter += TSTextBox_Enter;
            KeyDown += TSTextBox_KeyDown;
            KeyPress += TSTextBox_KeyPress;
            KeyUp += TSTextBox_KeyUp;
            Leave += TSTextBox_Leave;
            TextChanged += TSTextBox_TextChanged;
            Validating += TSTextBox_Validating;
        }

        /// <summary>
        /// Prepares the box for editing: selects the text, highlights the label and swaps displayed
        /// formatting for raw input.
        /// </summary>
        private void TSTextBox_Enter(object sender, EventArgs e)
        {
            // At design time the designer raises Enter too, so returning early keeps it from
            // rewriting Text or label fonts in the form file.
            if (DesignMode) return;
            if (_autoSelect) SelectAll();
            if (_focusLabel != null)
            {
                var fStyle = FontStyle.Regular;
                _oldFocusForeColor = ForeColor;
                _oldFocusLabelBold = _focusLabel.Font.Bold;
                _oldFocusLabelForeColor = _focusLabel.ForeColor;
                _oldFocusLabelUnderline = _focusLabel.Font.Underline;
                // When both bold and underline are requested, the style starts from Regular;
                // otherwise it starts from the label's current style, so an existing italic is
                // kept. The requested flags are then ORed in.
                if (_focusLabelBold == false || _focusLabelUnderline == false) fStyle = _focusLabel.Font.Style;
                if (_focusLabelBold) fStyle |= FontStyle.Bold;
                if (_focusLabelUnderline) fStyle |= FontStyle.Underline;
                _focusLabel.Font = new Font(_focusLabel.Font.Name, _focusLabel.Font.Size, fStyle);
                ForeColor = _focusForeColor;
                _focusLabel.ForeColor = _focusLabelForeColor;
            }

            // CEP, CNPJ, CPF and OnlyNumbers keep their punctuated text while editing. Every other
            // format is replaced by ClipText, so a Currency value loses its symbol, and a Percent
            // value with comma decimals such as "1.250,00 %" comes back as "12,50".
            if (_format != TSTextBoxFormatType.CEP & _format != TSTextBoxFormatType.CNPJ &
                _format != TSTextBoxFormatType.CPF & _format != TSTextBoxFormatType.OnlyNumbers) Text = ClipText;
            // Rewrites a parseable date into the mask's layout: day and month as two digits, with
            // a two-digit year when the mask is 8 long and four digits otherwise (the default mask
            // "99/99/9999" is 10 long).
            if (_format == TSTextBoxFormatType.Date && Text.IsDate())
                Text = DateTime.Parse(Text).ToString("dd") + "/" +
                       DateTime.Parse(Text).Month.ToString().PadLeft(2, '0') + "/" +
                       DateTime.Parse(Text).ToString(_editMask.Length == 8 ? "yy" : "yyyy");
            // Uses IsDate to decide, then writes hours and minutes as two digits, adding seconds
            // unless the mask is 5 long like the default "99:99".
            if (_format == TSTextBoxFormatType.Time && Text.IsDate())
                Text = DateTime.Parse(Text).Hour.ToString().PadLeft(2, '0') + ":" +
                       DateTime.Parse(Text).Minute.ToString().PadLeft(2, '0') +
                       (_editMask.Length == 5 ? "" : ":" + DateTime.Parse(Text).Second.ToString().PadLeft(2, '0'));
        }

        /// <summary>
        /// Runs before KeyPress for the same keystroke, so flags set here shape how KeyPress treats
        /// the character.
        /// </summary>
        private void TSTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control) _canSetMaskEdition = false;
            if (_autoNavigate)
            {
                if (e.KeyCode == Keys.Up)
                {
                    // Shift+Tab moves focus to the previous control in tab order, so Up and Down
                    // work like field navigation.
                    SendKeys.Send("+{TAB}");
                }
                else if (e.KeyCode == Keys.Down) SendKeys.Send("{TAB}");
            }

            // Delete at the caret's end removes nothing, so only Delete inside the text asks KeyUp
            // to re-mask.
            if (e.KeyCode == Keys.Delete && SelectionStart < Text.Length) _mustReSetMaskEdition = true;
        }

        /// <summary>
        /// KeyPress comes before the character is inserted, so mask changes made here land in front
        /// of the digit about to be typed.
        /// </summary>
        private void TSTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (_format == TSTextBoxFormatType.Currency || _format == TSTextBoxFormatType.Percent ||
                _format == TSTextBoxFormatType.Standard ||
                _format == TSTextBoxFormatType.CEP || _format == TSTextBoxFormatType.CNPJ ||
                _format == TSTextBoxFormatType.CPF ||
                _format == TSTextBoxFormatType.CPF_CNPJ || _format == TSTextBoxFormatType.Date ||
                _format == TSTextBoxFormatType.LeftZero ||
                _format == TSTextBoxFormatType.OnlyNumbers || _format == TSTextBoxFormatType.PhoneNumber ||
                _format == TSTextBoxFormatType.Time)
            {
                if (_canSetMaskEdition)
                {
                    // Convert.ToChar(Keys.D0) through Keys.D9 gives the characters '0' through
                    // '9', since those key codes equal their ASCII values.
                    if (e.KeyChar >= Convert.ToChar(Keys.D0) && e.KeyChar <= Convert.ToChar(Keys.D9))
                    {
                        // Deleting the selection first means the mask is rebuilt from the text
                        // that will really remain, and the typed digit replaces the selection
                        // instead of joining the old text.
                        if (ReadOnly == false) SelectedText = "";
                        SetMaskEdition();
                    }
                    else if (e.KeyChar != Convert.ToChar(Keys.Back) && e.KeyChar != Convert.ToChar(Keys.Return) &&
                             e.KeyChar != Convert.ToChar(Keys.Escape) && e.KeyChar != Convert.ToChar(Keys.Insert))
                    {
                        // Any other key is rejected by replacing it with char zero, so letters and
                        // punctuation never reach masked formats.
                        e.KeyChar = Convert.ToChar(Keys.None);
                    }
                    else if (e.KeyChar == Convert.ToChar(Keys.Back))
                    {
                        // The character is removed after KeyPress, so re-masking waits for KeyUp.
                        _mustReSetMaskEdition = true;
                    }
                    else if (e.KeyChar == Convert.ToChar(Keys.Insert) && AllowNegativeNumbers)
                    {
                        var iCursor = SelectionStart;
                        // The minus key itself is swallowed, since the sign is already handled by
                        // editing Text.
                        e.KeyChar = Convert.ToChar(Keys.None);
                        if (Text.IndexOf('(') != -1 || Text.IndexOf('-') != -1)
                        {
                            Text = Text.Replace("-", "").Replace("(", "").Replace(")", "");
                        }
                        else
                        {
                            Text = Text.Insert(0, "-");
                            iCursor++;
                        }

                        SelectionStart = iCursor;
                    }
                    else if (e.KeyChar == Convert.ToChar(Keys.Insert) && AllowNegativeNumbers == false)
                    {
                        e.KeyChar = Convert.ToChar(Keys.None);
                    }
                }
                else
                {
                    // A keystroke that came after Ctrl was skipped; re-arm masking for the next
                    // key.
                    if (_canSetMaskEdition == false) _canSetMaskEdition = true;
                }
            }
            else
            {
                if (_canSetMaskEdition == false) _canSetMaskEdition = true;
            }

            // Enter moves focus like Tab. Validating runs on that focus change, so the value is
            // formatted and checked before the next field gets focus.
            if (_autoEnter)
                if (e.KeyChar == Convert.ToChar(Keys.Return))
                    SendKeys.Send("{TAB}");
        }

        /// <summary>
        /// Runs after Backspace or Delete has changed Text, so the separator mask is rebuilt from
        /// the shortened value, then the flag is cleared for normal typing.
        /// </summary>
        private void TSTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (_mustReSetMaskEdition)
            {
                SetMaskEdition();
                _mustReSetMaskEdition = false;
            }
        }

        /// <summary>
        /// Rebuilds the label font from only the saved bold and underline flags and puts back the
        /// saved colours.
        /// </summary>
        private void TSTextBox_Leave(object sender, EventArgs e)
        {
            if (DesignMode) return;
            if (_focusLabel != null)
            {
                var fStyle = FontStyle.Regular;
                if (_oldFocusLabelBold) fStyle = FontStyle.Bold;
                if (_oldFocusLabelUnderline) fStyle |= FontStyle.Underline;
                _focusLabel.Font = new Font(_focusLabel.Font.Name, _focusLabel.Font.Size, fStyle);
                ForeColor = _oldFocusForeColor;
                _focusLabel.ForeColor = _oldFocusLabelForeColor;
            }
        }

        /// <summary>
        /// A filled box tabs onward. EditMask sets MaxLength to the mask length, so a CPF mask of
        /// 14 characters moves focus once 14 characters are present.
        /// </summary>
        private void TSTextBox_TextChanged(object sender, EventArgs e)
        {
            if (AutoTab)
                if (MaxLength > 0 & Text.Length >= MaxLength)
                    SendKeys.Send("{TAB}");
        }

        /// <summary>
        /// The steps run in order: whitespace and symbol clean-up, default text, padding of short
        /// decimals, the format-specific rewrite and check, then the range check. Each step sees
        /// the text left by the step before it.
        /// </summary>
        private void TSTextBox_Validating(object sender, CancelEventArgs e)
        {
            if (AllowBeginEmptys == false) Text = Text.TrimStart(' ');
            if (AllowDuplicateEmptys == false) Text = Text.RemoveDuplicatedSpaces();
            if (AllowEndEmptys == false) Text = Text.TrimEnd(' ');
            if (_allowSpecialSymbols == false) Text = Text.RemoveIlegalCharsOnlyLetters();
            // Blank text gets the default; Format sets "0" for numeric formats so they validate as
            // zero and do not fail as non-numeric.
            if (Text.Trim() == string.Empty && _defaultText.Trim() != string.Empty)
            {
                if (_defaultText[0] == '$')
                    if (_defaultText == "$date")
                        Text = DateTime.Now.ToShortDateString();
                    else if (_defaultText == "$time")
                        Text = DateTime.Now.ToLongTimeString();
                    else
                        Text = _defaultText;
                else
                    Text = _defaultText;
            }

            if (_format == TSTextBoxFormatType.Currency || _format == TSTextBoxFormatType.Percent ||
                _format == TSTextBoxFormatType.Standard)
                if (_numbersOfDecimals > 0 && Text.IsNumeric() && Text.Length <= _numbersOfDecimals)
                    Text = "0," + Text.PadLeft(_numbersOfDecimals, '0');
            // Clears the previous error first, so a field fixed since the last check loses its
            // icon.
            SetError();
            switch (_format)
            {
                case TSTextBoxFormatType.CNPJ:
                    if (Text != string.Empty && Text.IsCnpj() == false)
                    {
                        SetError("CNPJ informado é inválido!");
                        e.Cancel = true;
                    }

                    break;
                case TSTextBoxFormatType.CPF:
                    if (Text != string.Empty && Text.IsCpf() == false)
                    {
                        SetError("CPF informado é inválido!");
                        e.Cancel = true;
                    }

                    break;
                // For "12345" this gives "1234-5". Text that is not numeric after stripping sets
                // an error and keeps focus.
                case TSTextBoxFormatType.AgencyOrAccount:
                    Text = Text.RemoveSpecialChars();
                    if (Text.IsNumeric())
                        Text = Text.Insert(Text.Length - 1, "-");
                    else
                    {
                        SetError("Campo precisa conter um número válido!");
                        e.Cancel = true;
                    }
                    break;
                case TSTextBoxFormatType.CPF_CNPJ:
                    // Enter has already stripped punctuation through ClipText, so 11 characters
                    // means a CPF and 14 a CNPJ. The value is punctuated before it is checked.
                    if (Text.Length == 11)
                    {
                        Text = Text.ToCpfCnpj();
                        if (Text.IsCpf() == false)
                        {
                            SetError("CPF informado é inválido!");
                            e.Cancel = true;
                        }
                    }
                    else if (Text.Length == 14)
                    {
                        Text = Text.ToCpfCnpj();
                        if (Text.IsCnpj() == false)
                        {
                            SetError("CNPJ informado é inválido!");
                            e.Cancel = true;
                        }
                    }
                    else if (Text != string.Empty)
                    {
                        SetError("Campo precisa conter um CPF / CNPJ válido!");
                        e.Cancel = true;
                    }

                    break;
                case TSTextBoxFormatType.Currency:
                    // Shows the value as culture currency with NumbersOfDecimals decimals;
                    // ClipText removes the symbol again on the next Enter.
                    if (Text.IsNumeric())
                        Text = string.Format("{0:C" + _numbersOfDecimals + "}", decimal.Parse(Text));
                    else
                    {
                        SetError("Campo precisa conter um número válido!");
                        e.Cancel = true;
                    }

                    break;
                case TSTextBoxFormatType.Date:
                    if (Text.IsDate())
                        Text = DateTime.Parse(Text).ToString("dd") + "/" +
                               DateTime.Parse(Text).Month.ToString().PadLeft(2, '0') + "/" +
                               DateTime.Parse(Text).ToString(_editMask.Length == 8 ? "yy" : "yyyy");
                    else if (Text != string.Empty)
                    {
                        SetError("Campo precisa conter uma data válida!");
                        e.Cancel = true;
                    }

                    break;
                case TSTextBoxFormatType.LeftZero:
                    // MaxLength sets the padded width, so it must be set to the wanted width for
                    // this format.
                    if (MaxLength > 0) Text = Text.PadLeft(MaxLength, '0');
                    break;
                case TSTextBoxFormatType.Lower:
                    Text = Text.ToLower();
                    break;
                case TSTextBoxFormatType.Percent:
                    if (Text.IsNumeric())
                        Text = string.Format("{0:P" + _numbersOfDecimals + "}", decimal.Parse(Text));
                    else
                    {
                        SetError("Campo precisa conter um número válido!");
                        e.Cancel = true;
                    }

                    break;
                case TSTextBoxFormatType.PhoneNumber:
                    if (Text != string.Empty)
                    {
                        // Brackets, spaces and dashes are removed first so previously formatted
                        // numbers can be re-formatted.
                        var sPhone = Text.Replace("(", "").Replace(")", "").Replace(" ", "").Replace("-", "");
                        if (sPhone.IsNumeric())
                        {
                            long lNumber = Convert.ToInt64(sPhone);
                            var sPhoneFormat = string.Empty;
                            // The layout is picked by digit count, e.g. "1234567890" (10 digits)
                            // becomes "(12)3456-7890". Other lengths keep the empty format, which
                            // prints the number plainly.
                            switch (sPhone.Length)
                            {
                                case 8:
                                    sPhoneFormat = "####-####";
                                    break;
                                case 9:
                                    sPhoneFormat = "#####-####";
                                    break;
                                case 10:
                                    sPhoneFormat = "(##)####-####";
                                    break;
                                case 11:
                                    sPhoneFormat = "(##)#####-####";
                                    break;
                            }

                            Text = lNumber.ToString(sPhoneFormat);
                        }
                    }

                    break;
                case TSTextBoxFormatType.ProperCase:
                    if (Text.Trim() != string.Empty) Text = Text.ToProperCase();
                    break;
                case TSTextBoxFormatType.Standard:
                    if (Text.IsNumeric())
                        Text = string.Format("{0:N" + _numbersOfDecimals + "}", decimal.Parse(Text));
                    else
                    {
                        SetError("Campo precisa conter um número válido!");
                        e.Cancel = true;
                    }

                    break;
                case TSTextBoxFormatType.Time:
                    // Checked with IsTime, while Enter uses IsDate; the rewrite then follows the
                    // same mask-length rule as Enter.
                    if (Text.IsTime())
                        Text = DateTime.Parse(Text).Hour.ToString().PadLeft(2, '0') + ":" +
                               DateTime.Parse(Text).Minute.ToString().PadLeft(2, '0') +
                               (_editMask.Length == 5
                                   ? ""
                                   : ":" + DateTime.Parse(Text).Second.ToString().PadLeft(2, '0'));
                    else if (Text != string.Empty)
                    {
                        SetError("Campo precisa conter uma hora válida!");
                        e.Cancel = true;
                    }

                    break;
                case TSTextBoxFormatType.Upper:
                    Text = Text.ToUpper();
                    break;
            }

            // The range check runs only if the format check passed, and always for numeric formats
            // even without bounds, since the switch below has no None case and bValidate stays
            // true.
            if (e.Cancel == false)
                if (_format == TSTextBoxFormatType.Currency || _format == TSTextBoxFormatType.Percent ||
                    _format == TSTextBoxFormatType.Standard || _valueBounds != TSTextBoxValueBounds.None)
                {
                    var bValidate = true;
                    switch (_valueBounds)
                    {
                        case TSTextBoxValueBounds.Byte:
                            // Checks ClipText, not Text, so currency symbols, spaces and percent
                            // signs are gone; accounting parentheses have become a minus.
                            bValidate = ClipText.IsByte();
                            break;
                        case TSTextBoxValueBounds.Int16:
                            bValidate = ClipText.IsInt16();
                            break;
                        case TSTextBoxValueBounds.Int32:
                            bValidate = ClipText.IsInt32();
                            break;
                        case TSTextBoxValueBounds.Int64:
                            bValidate = ClipText.IsInt64();
                            break;
                        case TSTextBoxValueBounds.UInt16:
                            bValidate = ClipText.IsUInt16();
                            break;
                        case TSTextBoxValueBounds.UInt32:
                            bValidate = ClipText.IsUInt32();
                            break;
                        case TSTextBoxValueBounds.UInt64:
                            bValidate = ClipText.IsUInt64();
                            break;
                        case TSTextBoxValueBounds.Decimal:
                            bValidate = ClipText.IsDecimal();
                            break;
                        case TSTextBoxValueBounds.Double:
                            bValidate = ClipText.IsDouble();
                            break;
                        case TSTextBoxValueBounds.Single:
                            bValidate = ClipText.IsSingle();
                            break;
                        case TSTextBoxValueBounds.Custom:
                        {
                            // Custom only checks when both limits are numeric and the value is
                            // numeric, comparing as double. Non-numeric text passes here because
                            // the format check above handles it.
                            if (_valueBoundsMin.IsNumeric() && _valueBoundsMax.IsNumeric())
                                if (ClipText.IsNumeric())
                                {
                                    if (double.Parse(ClipText) >= double.Parse(_valueBoundsMin) &&
                                        double.Parse(ClipText) <= double.Parse(_valueBoundsMax))
                                        bValidate = true;
                                    else
                                        bValidate = false;
                                }
                                else
                                {
                                    bValidate = true;
                                }

                            break;
                        }
                    }

                    if (bValidate == false)
                    {
                        // The message shows the bound strings as stored, so for the predefined
                        // bounds it lists the type's own minimum and maximum.
                        SetError("O número está fora da faixa permitida de no mínimo " + _valueBoundsMin +
                                 " e no máximo " + _valueBoundsMax + ".");
                        e.Cancel = true;
                    }
                }
        }

        /// <summary>
        /// Idempotent: any existing flag is removed before it is added back, so repeated calls from
        /// the FocusLabel and MandatoryFill setters leave one flag at most.
        /// </summary>
        private void SetMandatoryFlag()
        {
            if (_focusLabel is null) return;
            // An empty flag would make Replace throw, so it is skipped.
            if (_mandatoryFillFlag.Length == 0) return;
            _focusLabel.Text = _focusLabel.Text.Replace(_mandatoryFillFlag, "");
            if (_mandatoryFill) _focusLabel.Text = _focusLabel.Text + _mandatoryFillFlag;
        }

        /// <summary>
        /// Sends numeric formats to the group and decimal separator mask and fixed-layout formats
        /// to the literal-insertion mask. The other formats get no live masking, and read-only
        /// boxes are never changed.
        /// </summary>
        private void SetMaskEdition()
        {
            if (_canSetMaskEdition && ReadOnly == false)
            {
                if (_format == TSTextBoxFormatType.Currency || _format == TSTextBoxFormatType.Percent ||
                    _format == TSTextBoxFormatType.Standard)
                {
                    SetMaskEdition_Standard();
                }
                else if (_format == TSTextBoxFormatType.CEP || _format == TSTextBoxFormatType.CNPJ ||
                         _format == TSTextBoxFormatType.CPF ||
                         _format == TSTextBoxFormatType.Date || _format == TSTextBoxFormatType.OnlyNumbers ||
                         _format == TSTextBoxFormatType.Time)
                {
                    // Literal insertion only happens on forward typing; after Backspace or Delete
                    // it is skipped, so the user can delete a literal without it coming straight
                    // back.
                    if (_editMask != string.Empty && _mustReSetMaskEdition == false) SetMaskEdition_EditMask();
                }
            }
        }

        /// <summary>
        /// Called before the typed digit is inserted. With CEP mask "99999-999" and the caret at 5,
        /// mask[5] is '-', so the dash is inserted and the caret moves to 6, where the digit then
        /// lands.
        /// </summary>
        private void SetMaskEdition_EditMask()
        {
            int iCursor = SelectionStart;
            if (iCursor < _editMask.Length)
                if (char.IsDigit(_editMask[iCursor]) == false)
                {
                    Text = Text.Insert(iCursor, _editMask[iCursor].ToString());
                    iCursor++;
                }

            SelectionStart = iCursor;
        }

        /// <summary>
        /// Rebuilds the whole number from its digits on every call. When typing, it runs before the
        /// new digit arrives and leaves one decimal place open for it; after a deletion it works on
        /// the finished text, hence the ±1 adjustments driven by _mustReSetMaskEdition.
        /// </summary>
        private void SetMaskEdition_Standard()
        {
            int iCursor = SelectionStart;
            // The sign is removed along with the separators and added back as a prefix at the end.
            bool bIsNegativeNumber = Text.IndexOf('-') != -1;
            string sText = Text.Replace(".", "").Replace(",", "").Replace("-", "");
            // Below this length there is nothing to split. With 2 decimals, typing a third digit
            // after "12" gives sText "12", which passes, and the comma goes at 1, making "1,2";
            // the typed 3 then makes "1,23".
            if (sText.Length >= (_allowDecimals ? _numbersOfDecimals + (_mustReSetMaskEdition ? 1 : 0) : 3))
            {
                if (_allowDecimals)
                    sText = sText.Insert(sText.Length - (_numbersOfDecimals - (_mustReSetMaskEdition == false ? 1 : 0)),
                        ",");
                // Grouping starts once the integer part passes three digits. With 2 decimals and
                // "123,45", typing 6 gives "1234,5"; its length 6 is more than 5, so dots are
                // inserted.
                if ((sText.Length > _numbersOfDecimals + 3 && _allowDecimals) ||
                    (_allowDecimals == false && sText.Length > 2))
                {
                    var sResult = "";
                    // Without decimals the first group is closed after two digits when typing,
                    // because the key being typed is the third. For example "123" plus 4 gives
                    // "1.23" and then "1.234".
                    bool bFirstDot = _allowDecimals == false;
                    var iTracking = 0;
                    // Walks the integer digits right to left, adding a dot after every three. In
                    // the "1234,5" example this builds "1.234", and with the ",5" suffix and the
                    // typed 6 the text becomes "1.234,56".
                    for (var i = sText.Length - (_allowDecimals ? _numbersOfDecimals + 1 : 1); i >= 0; i--)
                    {
                        // After a deletion the comma sits exactly at the starting index, so the
                        // walk steps over it; when typing, the start is already left of the comma.
                        if (char.IsDigit(sText[i]) == false) i--; // se a posição corrente não for válida
                        sResult = sResult.Insert(0, sText[i].ToString());
                        iTracking++;
                        if (iTracking == (bFirstDot ? (_mustReSetMaskEdition ? 3 : 2) : 3) && i > 0)
                        {
                            sResult = sResult.Insert(0, ".");
                            iTracking = 0;
                            bFirstDot = false;
                        }
                    }

                    // Reattaches the decimal part. After a deletion the suffix includes the comma
                    // itself: backspacing "1.234,567" to "1.234,56" rebuilds "1.234,56" from
                    // "123456".
                    sText = sResult +
                            (_allowDecimals
                                ? sText.Substring(sText.Length -
                                                  (_numbersOfDecimals + (_mustReSetMaskEdition ? 1 : 0)))
                                : "");
                }
            }

            Text = (bIsNegativeNumber ? "-" : "") + sText;
            // When typing, the caret goes to the end so the next digit appends; after a deletion
            // it stays where the user was editing.
            SelectionStart = _mustReSetMaskEdition ? iCursor : Text.Length;
        }

        /// <summary>
        /// Fills the min and max strings from the CLR type limits. Integer bounds force zero
        /// decimals, and unsigned types and Byte also turn off negatives. Custom has no case and
        /// keeps the current strings.
        /// </summary>
        private void SetValueBounds()
        {
            switch (_valueBounds)
            {
                case TSTextBoxValueBounds.None:
                    _valueBoundsMax = "";
                    _valueBoundsMin = "";
                    break;
                case TSTextBoxValueBounds.Byte:
                    _valueBoundsMax = byte.MaxValue.ToString();
                    _valueBoundsMin = byte.MinValue.ToString();
                    NumbersOfDecimals = 0;
                    AllowNegativeNumbers = false;
                    break;
                case TSTextBoxValueBounds.Int16:
                    _valueBoundsMax = short.MaxValue.ToString();
                    _valueBoundsMin = short.MinValue.ToString();
                    NumbersOfDecimals = 0;
                    break;
                case TSTextBoxValueBounds.Int32:
                    _valueBoundsMax = int.MaxValue.ToString();
                    _valueBoundsMin = int.MinValue.ToString();
                    NumbersOfDecimals = 0;
                    break;
                case TSTextBoxValueBounds.Int64:
                    _valueBoundsMax = long.MaxValue.ToString();
                    _valueBoundsMin = long.MinValue.ToString();
                    NumbersOfDecimals = 0;
                    break;
                case TSTextBoxValueBounds.UInt16:
                    _valueBoundsMax = ushort.MaxValue.ToString();
                    _valueBoundsMin = ushort.MinValue.ToString();
                    NumbersOfDecimals = 0;
                    AllowNegativeNumbers = false;
                    break;
                case TSTextBoxValueBounds.UInt32:
                    _valueBoundsMax = uint.MaxValue.ToString();
                    _valueBoundsMin = uint.MinValue.ToString();
                    NumbersOfDecimals = 0;
                    AllowNegativeNumbers = false;
                    break;
                case TSTextBoxValueBounds.UInt64:
                    _valueBoundsMax = ulong.MaxValue.ToString();
                    _valueBoundsMin = ulong.MinValue.ToString();
                    NumbersOfDecimals = 0;
                    AllowNegativeNumbers = false;
                    break;
                case TSTextBoxValueBounds.Double:
                    // Floating and decimal limits are written in the current culture so they read
                    // the same way as the user's own numbers in the error message.
                    _valueBoundsMax = double.MaxValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    _valueBoundsMin = double.MinValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    break;
                case TSTextBoxValueBounds.Single:
                    _valueBoundsMax = float.MaxValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    _valueBoundsMin = float.MinValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    break;
                case TSTextBoxValueBounds.Decimal:
                    _valueBoundsMax = decimal.MaxValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    _valueBoundsMin = decimal.MinValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    break;
            }
        }

        /// <summary>
        /// Removes this box's error icon; Validating calls it before each check.
        /// </summary>
        internal void SetError()
        {
            _oError.Clear();
        }

        /// <summary>
        /// Shows msg as the error icon tooltip next to this box.
        /// </summary>
        internal void SetError(string msg)
        {
            _oError.SetError(this, msg);
        }

        public bool IsAnyMandatoryFieldEmpty()
        {
            return _IsAnyMandatoryFieldEmpty(true);
        }

        public bool IsAnyMandatoryFieldEmpty(bool showErrorIcon)
        {
            return _IsAnyMandatoryFieldEmpty(showErrorIcon);
        }

        /// <summary>
        /// Scans only the direct children of Parent, so the box must be on a container, and
        /// mandatory boxes nested in inner panels are not seen. Every empty mandatory sibling gets
        /// this box's message, and filled ones have their icon cleared.
        /// </summary>
        private bool _IsAnyMandatoryFieldEmpty(bool showErrorIcon)
        {
            Control cParent = Parent;
            var bValue = false;
            foreach (Control c in cParent.Controls)
                if (c is TSTextBox)
                {
                    var tsTextBox = (TSTextBox) c;
                    // Compares with the exact empty string, so a box holding only spaces counts as
                    // filled here.
                    if (tsTextBox.MandatoryFill && tsTextBox.Text == "")
                    {
                        if (showErrorIcon) tsTextBox.SetError(_mandatoryFillMessage);
                        bValue = true;
                    }
                    else
                    {
                        if (showErrorIcon) tsTextBox.SetError();
                    }
                }

            return bValue;
        }

        #region Exposed Properties

        [Category("FenteDex - Permissions")]
        [Description("Define se a caixa de texto poderá ter brancos no início da string.")]
        public bool AllowBeginEmptys { get; set; }

        [Category("FenteDex - Permissions")]
        [Description("Define se a caixa de texto poderá conter números com casas decimais.")]
        public bool AllowDecimals
        {
            get => _allowDecimals;
            set => _allowDecimals = value;
        }

        [Category("FenteDex - Permissions")]
        [Description("Define se a caixa de texto poderá ter brancos duplicados na string.")]
        public bool AllowDuplicateEmptys { get; set; }

        [Category("FenteDex - Permissions")]
        [Description("Define se a caixa de texto poderá ter brancos no fim da string.")]
        public bool AllowEndEmptys { get; set; }

        [Category("FenteDex - Permissions")]
        [Description("Define se a caixa de texto poderá conter números negativos.")]
        public bool AllowNegativeNumbers { get; set; }

        [Category("FenteDex - Permissions")]
        [Description("Define se a caixa de texto poderá conter caracteres acentuados.")]
        public bool AllowSpecialSymbols
        {
            get => _allowSpecialSymbols;
            set => _allowSpecialSymbols = value;
        }

        [Category("FenteDex - Behavior")]
        [Description("Define se a caixa de texto perderá o focu quando a tecla ENTER for pressionada.")]
        public bool AutoEnter
        {
            get => _autoEnter;
            set => _autoEnter = value;
        }

        [Category("FenteDex - Behavior")]
        [Description("Define se as teclas de navegação (seta para cima e para baixo) devem fazer a caixa de texto perder o focu.")]
        public bool AutoNavigate
        {
            get => _autoNavigate;
            set => _autoNavigate = value;
        }

        [Category("FenteDex - Behavior")]
        [Description("Define se a caixa de texto terá o seu conteúdo selecionado quando esta receber o focu.")]
        public bool AutoSelect
        {
            get => _autoSelect;
            set => _autoSelect = value;
        }

        [Category("FenteDex - Behavior")]
        [Description("Define se a caixa de texto perderá o focu quando estiver totalmente preenchida.")]
        public bool AutoTab { get; set; }

        [Category("FenteDex - Focus")]
        [Description("Cor que a fonte da caixa de texto deve ficar quando esta receber o focu.")]
        public Color FocusForeColor
        {
            get => _focusForeColor;
            set => _focusForeColor = value;
        }

        [Category("FenteDex - Focus")]
        [Description("Controle Label associado à caixa de texto.")]
        public Label FocusLabel
        {
            get => _focusLabel;
            set
            {
                // The flag is applied as soon as the label is assigned, so MandatoryFill can be
                // set before or after FocusLabel.
                _focusLabel = value;
                SetMandatoryFlag();
            }
        }

        [Category("FenteDex - Focus")]
        [Description("Controle Label deve ficar em negrito quando a caixa de texto receber o focu?")]
        public bool FocusLabelBold
        {
            get => _focusLabelBold;
            set => _focusLabelBold = value;
        }

        [Category("FenteDex - Focus")]
        [Description("Cor que a fonte do controle Label associado deve ficar quando a caixa de texto receber o focu.")]
        public Color FocusLabelForeColor
        {
            get => _focusLabelForeColor;
            set => _focusLabelForeColor = value;
        }

        [Category("FenteDex - Focus")]
        [Description("Controle Label deve ficar em sublinhado quando a caixa de texto receber o focu?")]
        public bool FocusLabelUnderline
        {
            get => _focusLabelUnderline;
            set => _focusLabelUnderline = value;
        }

        [Category("FenteDex - Mandatory Fill")]
        [Description("Define se a caixa de texto é de preenchimento obrigatório.")]
        public bool MandatoryFill
        {
            get => _mandatoryFill;
            set
            {
                _mandatoryFill = value;
                SetMandatoryFlag();
            }
        }

        [Category("FenteDex - Mandatory Fill")]
        [Description("Define a marca a ser aplicada em um Label associado para indicar que a caixa de texto é de preenchimento obrigatório.")]
        public string MandatoryFillFlag
        {
            get => _mandatoryFillFlag;
            // The setter does not re-apply the flag; set it before MandatoryFill or FocusLabel so
            // the label shows the new mark.
            set => _mandatoryFillFlag = value;
        }

        [Category("FenteDex - Mandatory Fill")]
        [Description("Define a mensagem a ser exibida ao usuário quando um campo de preenchimento obrigatório for deixado vazio.")]
        public string MandatoryFillMessage
        {
            get => _mandatoryFillMessage;
            set => _mandatoryFillMessage = value;
        }

        /// <summary>
        /// Hidden from the designer because it is read-only and derived from Text on each read.
        /// </summary>
        [Browsable(false)]
        public string ClipText
        {
            // Returns Text without display formatting, for editing on Enter and for the range
            // check in Validating.
            get
            {
                string s;
                switch (_format)
                {
                    case TSTextBoxFormatType.CPF:
                    case TSTextBoxFormatType.CNPJ:
                    case TSTextBoxFormatType.CPF_CNPJ:
                    case TSTextBoxFormatType.CEP:
                        s = Text.Replace(".", "").Replace("/", "").Replace("-", "");
                        break;
                    case TSTextBoxFormatType.Standard:
                    case TSTextBoxFormatType.Currency:
                    case TSTextBoxFormatType.OnlyNumbers:
                        // "R" and "$" are removed one character at a time, so a currency prefix
                        // such as "R$ " disappears, and "(5,00)" becomes "-5,00".
                        s = Text.Replace(" ", "").Replace("R", "").Replace("$", "").Replace("(", "-").Replace(")", "");
                        break;
                    case TSTextBoxFormatType.Percent:
                        s = Text.Replace(" ", "").Replace("%", "");
                        // A value that cannot be parsed leaves d at zero, so the result is zero in
                        // the N format.
                        double.TryParse(s, out var d);
                        s = string.Format("{0:N" + _numbersOfDecimals + "}", d / 100);
                        break;
                    case TSTextBoxFormatType.PhoneNumber:
                        s = Text.Replace(" ", "").Replace("(", "").Replace(")", "").Replace("-", "");
                        break;
                    default:
                        s = Text;
                        break;
                }

                return s;
            }
        }

        [Category("FenteDex - Format")]
        [Description("Define um valor padrão para ser utilizado quando o controle for deixado vazio.")]
        public string DefaultText
        {
            get => _defaultText;
            set => _defaultText = value;
        }

        [Category("FenteDex - Format")]
        [Description("Define uma máscara de digitação.")]
        public string EditMask
        {
            get => _editMask;
            // MaxLength follows the mask length, or 32767 when the mask is cleared, which also
            // feeds the AutoTab check.
            set
            {
                _editMask = value;
                MaxLength = value.Length == 0 ? 32767 : value.Length;
            }
        }

        [Category("FenteDex - Format")]
        [Description("Define o tipo de formatação a ser adotada na entrada de dados (digitação).")]
        public TSTextBoxFormatType Format
        {
            get => _format;
            // Applies per-format defaults. The fixed masks go through EditMask so MaxLength
            // follows, while the others write _editMask directly and keep or set MaxLength
            // themselves. Standard, Currency and Percent leave ValueBounds alone; the other
            // formats reset it to None, which clears both bounds strings.
            set
            {
                _format = value;
                switch (value)
                {
                    case TSTextBoxFormatType.CEP:
                        EditMask = "99999-999";
                        TextAlign = HorizontalAlignment.Left;
                        _defaultText = "";
                        ValueBounds = TSTextBoxValueBounds.None;
                        break;
                    case TSTextBoxFormatType.CNPJ:
                        EditMask = "99.999.999/9999-99";
                        TextAlign = HorizontalAlignment.Left;
                        _defaultText = "";
                        ValueBounds = TSTextBoxValueBounds.None;
                        break;
                    case TSTextBoxFormatType.CPF:
                        EditMask = "999.999.999-99";
                        TextAlign = HorizontalAlignment.Left;
                        _defaultText = "";
                        ValueBounds = TSTextBoxValueBounds.None;
                        break;
                    case TSTextBoxFormatType.CPF_CNPJ:
                        _editMask = "";
                        TextAlign = HorizontalAlignment.Left;
                        // 18 equals the length of the CNPJ mask "99.999.999/9999-99", so both
                        // document types fit.
                        MaxLength = 18;
                        _defaultText = "";
                        ValueBounds = TSTextBoxValueBounds.None;
                        break;
                    case TSTextBoxFormatType.Standard:
                    case TSTextBoxFormatType.Currency:
                    case TSTextBoxFormatType.Percent:
                        _editMask = "";
                        TextAlign = HorizontalAlignment.Right;
                        // Makes a blank numeric field validate as zero.
                        _defaultText = "0";
                        break;
                    case TSTextBoxFormatType.Date:
                        EditMask = "99/99/9999";
                        TextAlign = HorizontalAlignment.Left;
                        ValueBounds = TSTextBoxValueBounds.None;
                        break;
                    case TSTextBoxFormatType.None:
                    case TSTextBoxFormatType.LeftZero:
                    case TSTextBoxFormatType.Upper:
                    case TSTextBoxFormatType.Lower:
                    case TSTextBoxFormatType.ProperCase:
                        _editMask = "";
                        ValueBounds = TSTextBoxValueBounds.None;
                        break;
                    case TSTextBoxFormatType.PhoneNumber:
                        _editMask = "";
                        TextAlign = HorizontalAlignment.Left;
                        MaxLength = 15;
                        _defaultText = "";
                        ValueBounds = TSTextBoxValueBounds.None;
                        break;
                    case TSTextBoxFormatType.Time:
                        EditMask = "99:99";
                        TextAlign = HorizontalAlignment.Left;
                        ValueBounds = TSTextBoxValueBounds.None;
                        break;
                }
            }
        }

        [Category("FenteDex - Format")]
        [Description("Define a quantidade de casas decimais que um número poderá ter.")]
        public byte NumbersOfDecimals
        {
            get => _numbersOfDecimals;
            // Also sets AllowDecimals, so zero switches the decimal comma off in the live mask and
            // the padding step.
            set
            {
                if (value >= 0)
                    _numbersOfDecimals = value;
                else
                    _numbersOfDecimals = 0;
                AllowDecimals = value > 0;
            }
        }

        [Category("FenteDex - Format")]
        [Description("Define a faixa de valores (mínima/máxima) que será tolerada.")]
        public TSTextBoxValueBounds ValueBounds
        {
            get => _valueBounds;
            // SetValueBounds runs right away, so choosing a predefined type overwrites any custom
            // min and max already set.
            set
            {
                _valueBounds = value;
                SetValueBounds();
            }
        }

        [Category("FenteDex - Format")]
        [Description("Maior número tolerado.")]
        public string ValueBoundsMax
        {
            get => _valueBoundsMax;
            // Text that is not numeric is stored as empty, which disables the Custom check instead
            // of failing every value.
            set
            {
                if (value.IsNumeric())
                    _valueBoundsMax = value;
                else
                    _valueBoundsMax = "";
            }
        }

        [Category("FenteDex - Format")]
        [Description("Menor número tolerado.")]
        public string ValueBoundsMin
        {
            get => _valueBoundsMin;
            set
            {
                // Same rule as ValueBoundsMax: an empty minimum also disables the Custom check.
                if (value.IsNumeric())
                    _valueBoundsMin = value;
                else
                    _valueBoundsMin = "";
            }
        }

        #endregion
    }
}
