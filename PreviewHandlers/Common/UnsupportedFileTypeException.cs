/*
 * Returns a localized message saying a file type cannot be previewed. The caller passes a language
 * code to ReturnString, which matches it against a fixed set of codes and falls back to English
 * text. SelectedLanguage is a separate shared slot for a code and is not read by ReturnString, so
 * a caller that keeps the language there must still pass it in.
 */
namespace PreviewHandlers.Common
{
    // <summary>
    // Contains the unsupported file type exception string
    // based on the language.
    // </summary>
    public static class UnsupportedFileTypeException
    {
        /// <summary>
        /// Static, so every caller shares one value; the setter accepts any string, including null,
        /// without checking it.
        /// </summary>
        public static string SelectedLanguage
        {
            get;
            set;
        }

        // <summary>
        // Presents a custom message if the file opened in the preview pane
        // is not supported.
        // </summary>
        // <returns
        // >The message string for the selected language.
        // </returns>
        public static string ReturnString(string language)
        {
            string exceptionString = language;
            try
            {
                // Matching is exact and case-sensitive on the whole string, so "FR", "fr-CA" or
                // "pt-BR" all get the default English text, and a null language also lands in
                // default; only "en-US" and "pt-PT" carry a region part.
                switch (exceptionString)
                {
                    // The default label comes first, but C# picks a switch section by matching
                    // values, not by position, so each listed code still returns its own text.
                    default:
                        return "Preview is not supported for this file type.";
                    case "en-US":
                        return "Preview is not supported for this file type.";
                    case "hu":
                        return "Az előnézet nem támogatott ennél a fájltípusnál.";
                    case "no":
                        return "Forhåndsvisning støttes ikke for denne filtypen.";
                    case "da":
                        return "Eksempel er ikke understøttet for denne filtype.";
                    case "pl":
                        return " Podgląd nie jest obsługiwany dla tego typu pliku.";
                    case "pt-PT":
                        return "A visualização não é compatível com este tipo de arquivo.";
                    case "fr":
                        return "L'aperçu n'est pas pris en charge pour ce type de fichier.";
                    case "it":
                        return " L'anteprima non è supportata per questo tipo di file";
                    case "ja":
                        return "このファイル形式のプレビューはサポートされていません。";
                    case "ru":
                        return "Предварительный просмотр не поддерживается для этого типа файлов.";
                    case "cs":
                        return "Náhled není pro tento typ souboru podporován.";
                    case "id":
                        return "Pratinjau tidak didukung untuk jenis file ini.";
                    case "de":
                        return "Die Vorschau wird für diesen Dateityp nicht unterstützt.";
                    case "es":
                        return " La vista previa no es compatible con este tipo de archivo.";
                    case "tr":
                        return "Bu dosya türü için önizleme desteklenmiyor.";
                    case "nl":
                        return "Voorvertoning wordt niet ondersteund voor dit bestandstype.";
                    case "zh":
                        return " 此文件类型不支持预览。";
                    case "sv":
                        return "Förhandsgranskning stöds inte för den här filtypen.";
                    case "vi":
                        return "Bản xem trước không được hỗ trợ cho loại tệp này.";
                    case "th":
                        return "ไฟล์ประเภทนี้ไม่รองรับการแสดงตัวอย่าง";
                }
            }
            catch (System.Exception)
            {
            }

            return string.Empty;
        }
    }
}
