using NLog;
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;

namespace ErrorFormatting
{
    /// <summary>
    /// Extension helpers for images, colours, text boxes, text normalization, tax ID checks and
    /// date parsing. The date parsers log through this class's logger and return DateTime.MinValue
    /// on failure.
    /// </summary>
    internal static class CommonExtensions
    {
        private static readonly Logger logger=LogManager.GetCurrentClassLogger();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Drawing.Image BytesToImage(this byte[] bytes) {System.Drawing.ImageConverter converter=new System.Drawing.ImageConverter();return (System.Drawing.Image)converter.ConvertFrom(bytes);}
        /// <summary>
        /// Always encodes as PNG whatever the source format; null in gives null out. The seek back
        /// to the start is needed because Save leaves the position at the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ImageToPngBytes(this System.Drawing.Image image) {if(image==null)return null;byte[] bytes;using(MemoryStream stream=new MemoryStream()){image.Save(stream,System.Drawing.Imaging.ImageFormat.Png);stream.Seek(0,System.IO.SeekOrigin.Begin);bytes=new byte[stream.Length];stream.Read(bytes,0,Convert.ToInt32(stream.Length));}return bytes;}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Drawing.Image ResizeImage(this System.Drawing.Image image,int width,int height) {
            if(image==null)
                return null;

            // Stretches to exactly width × height without keeping the aspect ratio; both must be
            // positive or the Bitmap constructor throws. The caller owns the returned bitmap, and
            // the source is not disposed.
            var destRect=new System.Drawing.Rectangle(0,0,width,height);
            System.Drawing.Bitmap destImage=new System.Drawing.Bitmap(width,height);
            destImage.SetResolution(image.HorizontalResolution,image.VerticalResolution);

            using(System.Drawing.Graphics graphics=System.Drawing.Graphics.FromImage(destImage)) {
                // SourceCopy overwrites destination pixels instead of blending with them.
                graphics.CompositingMode=System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphics.CompositingQuality=System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode=System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode=System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                using(System.Drawing.Imaging.ImageAttributes wrapMode=new System.Drawing.Imaging.ImageAttributes()) {
                    // TileFlipXY mirrors pixels at the edges so bicubic sampling near the border
                    // does not blend in a transparent fringe.
                    wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    graphics.DrawImage(image,destRect,0,0,image.Width,image.Height,System.Drawing.GraphicsUnit.Pixel,wrapMode);
                }
            }

            return destImage;
        }
        /// <summary>
        /// Alpha is the top byte, so 0xFF0000 gives a fully transparent red, while
        /// unchecked((int)0xFFFF0000) gives opaque red.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Drawing.Color ToColor(this int argb) {return System.Drawing.Color.FromArgb(argb);}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToArgbValue(this System.Drawing.Color color) {return color.ToArgb();}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetNormalizedText(this System.Windows.Forms.TextBox textBox) {return textBox.Text.NormalizeText();}
        /// <summary>
        /// Each call subscribes the handlers again, so attaching twice runs them twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AttachIntegerInput(this System.Windows.Forms.TextBox textBox) {textBox.KeyPress+=AcceptDigitsOnly;textBox.Leave+=FormatIntegerOnLeave;}
        
        /// <summary>
        /// Restrição para somente números e validação do formato de cpf e cnpj
        /// </summary>
        /// <param name="textBox">Componete textbox que vai ter restrição numérica e de formato.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AttachDocumentInput(this System.Windows.Forms.TextBox textBox) {textBox.KeyPress+=AcceptDigitsOnly;textBox.Leave+=ValidateDocumentOnLeave;}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AttachCheckedTextToggle(this System.Windows.Forms.CheckBox checkBox) {checkBox.CheckedChanged+=ToggleCheckedText;}
        /// <summary>
        /// Replace swaps every occurrence, and a caption containing neither word stays the same.
        /// sender must be a CheckBox.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ToggleCheckedText(object sender,System.EventArgs args) {var checkBox=sender as System.Windows.Forms.CheckBox;if(checkBox.Checked) checkBox.Text=checkBox.Text.Replace("Não","Sim"); else checkBox.Text=checkBox.Text.Replace("Sim","Não");}

        /// <summary>
        /// The handler is bound to this errorProvider instance, so one provider can serve many
        /// boxes, with each SetError targeting the sender.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AttachRequiredValidation(this System.Windows.Forms.TextBox textBox,ref System.Windows.Forms.ErrorProvider errorProvider) {textBox.Validating+=errorProvider.ShowRequiredError;}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowRequiredError(this System.Windows.Forms.ErrorProvider errorProvider,object sender,System.ComponentModel.CancelEventArgs args) {
            // Cancel stays false in both branches, so focus can leave a blank field; the error
            // icon only marks it.
            if(IsBlank(((System.Windows.Forms.TextBox)sender).Text)) {
                args.Cancel=false;
                errorProvider.SetError((System.Windows.Forms.TextBox)sender,"Este campo é obrigatório");
            } else {
                args.Cancel=false;
                // A null message clears the icon for this box.
                errorProvider.SetError((System.Windows.Forms.TextBox)sender,null);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AttachDecimalInput(this System.Windows.Forms.TextBox textBox) {textBox.KeyPress+=AcceptDecimalDigits;textBox.Leave+=FormatDecimalOnLeave;}

        /// <summary>
        /// Configuração da janela modal
        /// </summary>
        /// <param name="form">Window form que será aberta como modal</param>
        /// <param name="show">Determinar se abriura ira fazer efeito de transparência</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetModalOverlay(this System.Windows.Forms.Form form,bool show) {
            if(show) {
                System.Drawing.Bitmap background=new System.Drawing.Bitmap(form.ClientRectangle.Width,form.ClientRectangle.Height);

                using(System.Drawing.Graphics graphics=System.Drawing.Graphics.FromImage(background)) {
                    graphics.CompositingMode=System.Drawing.Drawing2D.CompositingMode.SourceOver;
                    // CopyFromScreen takes whatever is on screen at the form's client origin, so
                    // the form must be visible and on top for the capture to show it.
                    graphics.CopyFromScreen(form.PointToScreen(new System.Drawing.Point(0,0)),new System.Drawing.Point(0,0),form.ClientRectangle.Size);

                    double opacity=0.6;
                    // 255 × 0.6 = 153 alpha, so the captured form shows under a 60% black layer.
                    System.Drawing.Color overlayColor=System.Drawing.Color.FromArgb((int)(255*opacity),System.Drawing.Color.Black);
                    using(System.Drawing.Brush brush=new System.Drawing.SolidBrush(overlayColor)) {
                        graphics.FillRectangle(brush,form.ClientRectangle);
                    }
                }

                var panel=new System.Windows.Forms.Panel();
                // The hide branch finds the panel by this name; keep it equal to the string
                // compared below.
                panel.Name="ConfiguraModalWindowForm";
                panel.Location=new System.Drawing.Point(0,0);
                // The size is fixed at the client size when shown; later resizing of the form is
                // not followed.
                panel.Size=form.ClientRectangle.Size;
                panel.BackgroundImage=background;

                form.Controls.Add(panel);
                panel.BringToFront();

                // Blocks the UI thread for about 200 ms (10 × 20).
                for(int i=0;i<10;i++) {
                    System.Threading.Thread.Sleep(20);
                }
            } else {
                foreach(System.Windows.Forms.Control control in form.Controls) {
                    if(control is System.Windows.Forms.Panel) {
                        if(control.Name=="ConfiguraModalWindowForm") {
                            // Break right after Remove, because continuing to enumerate a
                            // collection changed during foreach throws. Only one overlay panel is
                            // removed per call, so each show needs its own hide. The panel and its
                            // background bitmap are released with it.
                            form.Controls.Remove(control);
                            control.BackgroundImage.Dispose();control.Dispose();
                            break;
                        }
                    }
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasNonWhitespace(this string value) {return !string.IsNullOrWhiteSpace(value);}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsBlank(this string value) {return string.IsNullOrWhiteSpace(value);}
        /// <summary>
        /// Only the first inner exception's message is included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetErrorMessage(this Exception ex) {return"Erro: "+ex.Message+"\r\nDetalhes: "+(ex.InnerException!=null?ex.InnerException.Message:"Sem detalhes");}
        /// <summary>
        /// Strings are immutable, so the caller must use the returned text; the caller's own
        /// message variable is unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string AppendExceptionDetails(this Exception ex,string message) {message+="\r\nErro: "+ex.Message+"\r\nDetalhes: "+(ex.InnerException!=null?ex.InnerException.Message:"Sem detalhes")+"\r\nSource: "+(ex.Source??"Sem dados")+"\r\nStackTrace: "+(ex.StackTrace??"Sem rastreado")+"\r\nTargetSite: "+(ex.TargetSite!=null?ex.TargetSite.ToString():"Sem valor");return message;}

        /// <summary>
        /// Método de extensão para converter um valor booleano em SIM/Nao
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToYesNo(this bool value) {return value?"SIM":"NAO";}
        /// <summary>
        /// Método de extensão para converter um valor passado em STRING para determinar se é SIM ou Nao
        /// </summary>
        /// <param name="value">Valor que deseja comparar.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAffirmative(this string value) {if(value==null)return false;else return value.ToUpper()=="SIM";}

        /// <summary>
        /// Método de extensão para validar se o CPF passado é válido
        /// </summary>
        /// <param name="value">Valor do CPF</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsValidCpf(this string value) {
            // CPF check digits: each of the first nine digits is weighted 10 down to 2 and the sum
            // is taken mod 11. A remainder below 2 gives 0, otherwise the digit is 11 minus it.
            // For 111.444.777 the sum is 162 and 162 % 11 = 8, so the first digit is 3. Repeating
            // this over ten digits with weights 11 to 2 gives 204, remainder 6, digit 5, so only
            // 111.444.777-35 passes.
            var firstWeights=new[] {10,9,8,7,6,5,4,3,2};
            var secondWeights=new[] {11,10,9,8,7,6,5,4,3,2};
            // value must not be null. Any non-digit left after removing dots and dashes makes
            // int.Parse throw rather than return false.
            value=value.Trim();
            value=value.Replace(".","").Replace("-","");
            if(value.Length!=11)
                return false;
            string digits=value.Substring(0,9);
            string checkDigits;
            int sum=0;
            for(int i=0;i<9;i++)
                sum+=int.Parse(digits[i].ToString())*firstWeights[i];
            // This mapping keeps every check digit in 0..9, so each is one character and the pair
            // is always exactly two characters.
            int remainder=sum%11;
            if(remainder<2)
                remainder=0;
            else
                remainder=11-remainder;
            checkDigits=remainder.ToString();
            digits+=checkDigits;
            sum=0;
            // The second pass uses the computed first check digit, not the typed one, so a wrong
            // first digit also changes the expected second digit.
            for(int i=0;i<10;i++)
                sum+=int.Parse(digits[i].ToString())*secondWeights[i];
            remainder=sum%11;
            if(remainder<2)
                remainder=0;
            else
                remainder=11-remainder;
            checkDigits+=remainder.ToString();
            // Length is already 11 here, so EndsWith compares exactly the last two typed digits.
            return value.EndsWith(checkDigits);
        }
        /// <summary>
        /// Método de extensão para validar se o CNPJ passado é válido.
        /// </summary>
        /// <param name="value">Valor do CNPJ</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsValidCnpj(this string value) {
            if(value.IsBlank())
                return false;

            // Only this exact masked text is rejected here; the same digits without the mask go on
            // to the checksum.
            if(value=="99.999.999/9999-99")
                return false;

            // Same rule as the CPF check, over twelve and then thirteen digits. Read from the
            // right, the weights run 2..9 and then wrap back to 2.
            int[] firstWeights=new[] {5,4,3,2,9,8,7,6,5,4,3,2};
            int[] secondWeights=new[] {6,5,4,3,2,9,8,7,6,5,4,3,2};
            value=value.Trim();
            value=value.Replace(".","").Replace("-","").Replace("/","");

            if(value.Length!=14)
                return false;

            int sum,remainder;
            string checkDigits;
            string digits=value.Substring(0,12);
            sum=0;
            for(int i=0;i<12;i++) sum+=int.Parse(digits[i].ToString())*firstWeights[i];
            remainder=(sum%11);
            if(remainder<2)
                remainder=0;
            else
                remainder=11-remainder;
            checkDigits=remainder.ToString();
            digits+=checkDigits;
            sum=0;
            for(int i=0;i<13;i++) sum+=int.Parse(digits[i].ToString())*secondWeights[i];
            remainder=(sum%11);
            if(remainder<2)
                remainder=0;
            else
                remainder=11-remainder;
            checkDigits+=remainder.ToString();
            return value.EndsWith(checkDigits);
        }

        /// <summary>
        /// Método de extensão para remover os acentos do texto.
        /// </summary>
        /// <param name="value">Valor com caractere especial.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveAccents(this string value) {
            if(string.IsNullOrEmpty(value))
                return value;

            // Pairs by position with the string below; both hold 62 characters. Ligatures become
            // one letter (Æ turns into A), and "Ação " becomes "Acao" after the trim.
            string accented="ŠžŸÀÁÂÃÄÅÆÇÈÉÊËÌÍÎÏÐÑÒÓÔÕÖØÙÚÛÜÝàáâãäåæçèéêëìíîïðñòóôõöøùúûüýÿ";
            string plain="SZYAAAAAAACEEEEIIIIDNOOOOOOUUUUYaaaaaaaceeeeiiiidnoooooouuuuyy";
            for(int i=0;i<accented.Length;i++) {
                value=value.Replace(accented[i].ToString(),plain[i].ToString());
            }
            return value.Trim();
        }
        /// <summary>
        /// Método de extensão para normalizar o texto em maiúsculas, sem acentos, para comparações.
        /// </summary>
        /// <param name="value">Valor com caractere especial.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string NormalizeText(this string value) {
            // A null value throws here; blank or whitespace-only input returns an empty string.
            if(String.IsNullOrEmpty(value.Trim()))
                return "";

            // K and C both become Q before accents are mapped, and Ç maps to Q below. So "Cação"
            // normalizes to "QAQAO", and spellings differing only in C, K or Ç compare equal.
            // ToUpper follows the current culture.
            value=value.ToUpper().Replace("K","Q").Replace("C","Q");

            // The two strings pair by position and must keep the same length. Only uppercase
            // letters are listed because the text is already upper-cased.
            string accented="ÇÁÀÃÂÉÊÍÓÔÕÚÜÀŠŽÙŸ";
            string plain="QAAAAEEIOOOUUAZYUZ";
            for(int i=0;i<accented.Length;i++) {
                value=value.Replace(accented[i].ToString(),plain[i].ToString());
            }
            return value.Trim();
        }

        /// <summary>
        /// The "n" format yields 32 hex digits without hyphens, the length NullIfNotGuidLength
        /// accepts; that check looks at length only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string NewGuidString() {return Guid.NewGuid().ToString("n").ToUpper();}
        /// <summary>
        /// Método de extensão que retorna o valor somente se ele tiver o tamanho de um GUID
        /// </summary>
        /// <param name="value">Chave em formato de texto</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string NullIfNotGuidLength(this string value) {if(value is null)return null;if((value.Length!=32))return null;return value;}
        /// <summary>
        ///  Método de extensão para formatar data em SQL para ser utilizada para PESQUISAS.
        /// </summary>
        /// <param name="date">Valor da data que se deseja formatar.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatDate(this DateTime date) {return date.ToString("yyyy-MM-dd");}
        /// <summary>
        /// Método de extensão para formatar data em SQL para fazer INSERT/UPDATE.
        /// </summary>
        /// <param name="date">Valor da data que se deseja formatar.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatDateTime(this DateTime date) {return date.ToString("yyyy-MM-dd HH:mm:ss");}
        /// <summary>
        /// Uses the current culture's date formats.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryParseDate(this string value,out DateTime date) {return DateTime.TryParse(value,out date);}

        /// <summary>
        /// Converte uma DATA no SQL e converte para o tipo DATETIME
        /// </summary>
        /// <param name="value">Valor SQL da Data</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime ParseCompactDate(this string value) {
            try {
                string[] parts=value.Split('T');
                parts=parts[0].Split('-');

                try {
                    // Reads fixed positions from the start of value: four year digits, then two
                    // for month and two for day, with no separators. Input shorter than eight
                    // characters makes Substring throw. A month or day of 0 makes the DateTime
                    // constructor throw. Both cases are logged and yield DateTime.MinValue.
                    int year=value.Substring(0,4).ParseIntOrZero();
                    int month=value.Substring(4,2).ParseIntOrZero();
                    int day=value.Substring(6,2).ParseIntOrZero();
                    return new DateTime(year,month,day);
                } catch(Exception ex) {logger.Error(ex.AppendExceptionDetails("Convert Oracle Data."));return new DateTime();}
            } catch(Exception ex) {logger.Error(ex.AppendExceptionDetails("Convert Oracle Data."));return new DateTime();}
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime ParseDashedDate(this string value) {
            try {
                // Anything after a 'T' is dropped, so a value with a time part keeps only its
                // date.
                string[] parts=value.Split('T');
                parts=parts[0].Split('-');

                try {
                    // Fewer than three dash-separated parts throws here and falls to the catch,
                    // which logs and returns DateTime.MinValue.
                    int year=parts[0].ParseIntOrZero();
                    int month=parts[1].ParseIntOrZero();
                    int day=parts[2].ParseIntOrZero();
                    return new DateTime(year,month,day);
                } catch(Exception ex) {logger.Error(ex.AppendExceptionDetails("Convert SQL Data."));return new DateTime();}
            } catch(Exception ex) {logger.Error(ex.AppendExceptionDetails("Convert SQL Data."));return new DateTime();}
        }

        /// <summary>
        /// Converte uma string em int32
        /// </summary>
        /// <param name="value">Palavra que será convertida em int32</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ParseIntOrZero(this string value) {
            try {
                // Parsing as decimal first lets "12,9" under a comma-decimal culture become 12.
                // The cast truncates toward zero, so -3.9 gives -3. Values outside the Int32 range
                // make the cast throw OverflowException, which is caught as 0; null also gives 0.
                if(decimal.TryParse(value,out decimal number))
                    return (int)number;

                return 0;
            } catch {
                return 0;
            }
        }

        /// <summary>
        /// Converte uma string em um decimal
        /// </summary>
        /// <param name="value">Palavra que será convertida em decimal</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal ParseDecimalOrZero(this string value) {
            try {
                if(string.IsNullOrWhiteSpace(value))
                    return decimal.Zero;

                // Convert.ToDecimal follows the current culture, so the expected decimal separator
                // depends on the machine.
                return Convert.ToDecimal(value.Trim());
            } catch {
                return decimal.Zero;
            }
        }

        /// <summary>
        /// Função para definir o tamanho da caixa de dropdown no combobox.
        /// </summary>
        /// <param name="comboBox">Componente combobox</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FitDropDownWidth(this System.Windows.Forms.ComboBox comboBox) {
            // The width only grows from the current DropDownWidth. The scroll bar width is added
            // only when there are more items than MaxDropDownItems. Any exception leaves
            // DropDownWidth as it was.
            try {
                System.Drawing.Font font=comboBox.Font;
                System.Drawing.Graphics graphics=comboBox.CreateGraphics();
                float itemWidth;
                int scrollBarWidth=comboBox.Items.Count>comboBox.MaxDropDownItems? System.Windows.Forms.SystemInformation.VerticalScrollBarWidth:0;
                int width=comboBox.DropDownWidth;

                using(graphics) foreach(object item in comboBox.Items) {
                    var text=item.ToString();
                    itemWidth=graphics.MeasureString(text,font).Width+scrollBarWidth;
                    if(width<itemWidth) {
                        width=(int)itemWidth;
                    }
                }

                comboBox.DropDownWidth=width;
            } catch {
            }
        }

        /// <summary>
        /// Limpar checkbox do  form
        /// </summary>
        /// <param name="controls">Controles do formulario atual</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UncheckAllCheckBoxes(this System.Windows.Forms.Control.ControlCollection controls) {
            // Only direct children are visited; check boxes inside panels or group boxes are left
            // as they are.
            foreach(System.Windows.Forms.Control control in controls) {
                if(control is System.Windows.Forms.CheckBox) {
                    ((System.Windows.Forms.CheckBox)control).Checked=false;
                }
            }
        }

        /// <summary>
        /// Validação para aceitar somente números no componente.
        /// </summary>
        /// <param name="sender">Objeto transmitido</param>
        /// <param name="args">Evento do objeto</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AcceptDigitsOnly(object sender,System.Windows.Forms.KeyPressEventArgs args) {
            // 8 is backspace, so deleting still works, and '\r' lets Enter through. char.IsNumber
            // also accepts Unicode number characters beyond 0-9.
            if(!char.IsNumber(args.KeyChar)&!(args.KeyChar==8)&!(args.KeyChar=='\r')) {
                args.Handled=true;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AcceptDecimalDigits(object sender,System.Windows.Forms.KeyPressEventArgs args) {
            var textBox=sender as System.Windows.Forms.TextBox;
            // A comma is the only decimal separator that can be typed.
            if(!char.IsNumber(args.KeyChar)&!(args.KeyChar==8)&!(args.KeyChar==',')) {
                args.Handled=true;
            }
            // Once the text holds a '.' or a comma, no comma is accepted.
            if((textBox.Text.Contains(".")|textBox.Text.Contains(","))&args.KeyChar==',')
                args.Handled=true;
            // A comma is refused when the text is one character short of MaxLength, since no digit
            // could follow it.
            if(textBox.Text.Length==textBox.MaxLength-1&args.KeyChar==',') {
                args.Handled=true;
            }
        }

        /// <summary>
        /// Validação para componente formatar o componente como inteiro no Leave.
        /// </summary>
        /// <param name="sender">Componente do quais parametros que será avaliado</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FormatIntegerOnLeave(object sender,System.EventArgs args) {
            var textBox=sender as System.Windows.Forms.TextBox;
            try {
                if(string.IsNullOrWhiteSpace(textBox.Text))
                    textBox.Text="0";
                else
                    textBox.Text=textBox.Text.ParseIntOrZero().ToString();
            } catch {
                textBox.Text="0";
            }
        }

        /// <summary>
        /// Validação para limpar o componente no Leave quando o texto não estiver no formato de CPF ou CNPJ.
        /// </summary>
        /// <param name="sender">Componente do quais parametros que será avaliado</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ValidateDocumentOnLeave(object sender,System.EventArgs args) {
            var textBox=sender as System.Windows.Forms.TextBox;
            try {
                // Only masked forms pass: 000.000.000-00 or 00.000.000/0000-00, including a form
                // with three leading digits. Bare digit strings are cleared, and check digits are
                // not verified here.
                if(!System.Text.RegularExpressions.Regex.IsMatch(textBox.Text,@"(^([0-9]{3}|[0-9]{2})\.[0-9]{3}\.[0-9]{3}-[0-9]{2}|[0-9]{2}.[0-9]{3}.[0-9]{3}\/[0-9]{4}-[0-9]{2}|([0-9]{3})\.([0-9]{3})\.([0-9]{3})/([0-9]{4})\-([0-9]{2}))$"))
                    textBox.Text="";
            } catch {
                textBox.Text="";
            }
        }

        /// <summary>
        /// Validação para componente formatar o componente como valor monetário no Leave.
        /// </summary>
        /// <param name="sender">Componente do quais parametros que será avaliado</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FormatDecimalOnLeave(object sender,System.EventArgs args) {
            var textBox=sender as System.Windows.Forms.TextBox;
            try {
                if(string.IsNullOrWhiteSpace(textBox.Text))
                    textBox.Text="0,00";
                else
                    textBox.Text=Convert.ToDecimal(textBox.Text.Trim()).ToString("n");
            } catch {
                textBox.Text="0,00";
            }
        }
    }
}
