using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using EldeVel.Localization;

namespace EldeVel.Utility
{
    public static class ImageSave
    {
        #region Member Fields

        private static readonly List<char> m_InvalidFileChars;

        #endregion Member Fields

        #region .Ctor

        static ImageSave()
        {
            //Перелік неможливих сиволів для представлення як назва файлу Path.GetInvalidFileNameChars();
            m_InvalidFileChars = new List<char>(Path.GetInvalidFileNameChars());
        }

        #endregion .Ctor

        #region Static Methods

        /// <summary>
        /// Зменшує неприпустимі символи на "-", у рядку назви файлу.
        /// </summary>
        /// <param name="pFileName">Назва файлу</param>
        public static string CorrectFileName(string pFileName)
        {
            // Replaces each character that cannot appear in a file name with '-', keeping the
            // length unchanged.
            StringBuilder invalidString = new StringBuilder(pFileName);
            for (int pos = 0; pos < invalidString.Length; pos++)
            {
                if (m_InvalidFileChars.Contains(invalidString[pos]))
                    invalidString[pos] = '-';
            }
            return invalidString.ToString();
        }

        /// <summary>
        /// Получает каталог, в который нужно сохранить файл.
        /// </summary>
        /// <param name="pInitialFolder">Первоначальный вариант местоположения</param>
        /// <returns>Сохраняет корректный каталог, пытается создать каталог по умолчанию если определенный путь (pInitialFolder) недоступнен для записи и создает его при необходимости.</returns>
        public static string GetSaveFolder(string pInitialFolder)
        {           
            string folder = pInitialFolder; // Путь к папке для сохранения

            //Если не установлен или не доступен путь к папке для сохранения используем папку по умолчанию
            if (string.IsNullOrEmpty(folder) || (FileUtilities.CheckFileAccessForWrite(System.IO.Path.Combine(folder, "tmpFFFF.tmp"), false) != (int)CheckFileErrors.NoErrors))
            {
                folder = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Panaboard") + Path.DirectorySeparatorChar;

                //гарантируем существование каталога
                DirectoryInfo dirInfo = new DirectoryInfo(folder);
                if (!dirInfo.Exists)
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(folder);
                    }
                    catch (Exception ex)
                    {
                        // A failed creation is reported but not rethrown, so the returned folder
                        // may not exist.
                        ExceptionService.Instance.HandleException("Attempt to create folder failed", ex);
                    }
                }
            }

            //если каталог получен как из pInitialFolder, так и из профиля то добавить последний элемент каталога, если такого нет
            //если такой элемент есть (стоит разделитель каталогов), то ничего не добавляется  
            if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                folder += Path.DirectorySeparatorChar;

            return folder;
        }

        /// <summary>
        /// Сохранение изображения в файл.
        /// </summary>
        /// <param name="pFileName">Имя файла</param>
        /// <param name="pImage">Изображение</param>
        /// <param name="pImageFormat">Формат итображения</param>
        /// <param name="pFileOverwriteMode">Режим перезаписи файла</param>
        /// <param name="pTempDirectory">Папка для временных данных</param>
        /// <param name="pJPEGCompression">Коэффициент сжатия JPEG</param>
        /// <param name="pIsTIFFCompression">Используется ли сжатие TIFF</param>
        /// <exception cref="System.IO.IOException">Нет дискового пространства или процесс не может получить доступ к файлу, потому что этот файл используется другим процессом.</exception>
        /// <exception cref="UnauthorizedAccessException">У пользователя нет прав для записи в указанный каталог. Возможно установлен флаг запрета записи.</exception>
        /// <exception cref="System.ArgumentNullException">Имя файла пустое (null).</exception>
        /// <exception cref="System.ArgumentException">Некорректное имя файла (например, присутствуют символы не предназначенные для именования файлов: '>' '&lt;' или несколько точек подряд).</exception>
        public static void SaveImage(string pFileName, Image pImage, ImageFormat pImageFormat, FileMode pFileOverwriteMode, string pTempDirectory, int pJPEGCompression, bool pIsTIFFCompression)
        {
            SaveImage(pFileName, new Image[] { pImage }, pImageFormat, pFileOverwriteMode, pTempDirectory, pJPEGCompression, pIsTIFFCompression);
        }

        /// <summary>
        /// Сохранение изображений в файл.
        /// </summary>
        /// <param name="pFileName">Имя файла</param>
        /// <param name="pImages">Массив изображений, первое изображение является текущим</param>
        /// <param name="pImageFormat">Формат итображения</param>
        /// <param name="pFileOverwriteMode">Режим перезаписи файла</param>
        /// <param name="pTempDirectory">Папка для временных данных</param>
        /// <param name="pJPEGCompression">Коэффициент сжатия JPEG</param>
        /// <param name="pIsTIFFCompression">Используется ли сжатие TIFF</param>
        /// <exception cref="System.IO.IOException">Нет дискового пространства или процесс не может получить доступ к файлу, потому что этот файл используется другим процессом.</exception>
        /// <exception cref="UnauthorizedAccessException">У пользователя нет прав для записи в указанный каталог. Возможно установлен флаг запрета записи.</exception>
        /// <exception cref="System.ArgumentNullException">Имя файла пустое (null).</exception>
        /// <exception cref="System.ArgumentException">Некорректное имя файла (например, присутствуют символы не предназначенные для именования файлов: '>' '&lt;' или несколько точек подряд).</exception>
        public static void SaveImage(string pFileName, Image[] pImages, ImageFormat pImageFormat, FileMode pFileOverwriteMode, string pTempDirectory, int pJPEGCompression, bool pIsTIFFCompression)
        {
            int saveMode;

            #region check for availability to save file

            //if image is TIFF and decide to append frame to TIFF, than file access for read for check purpose (whether TIFF)
            //so, if TIFF is opened in some application, we cant check it - it is very bad
            //thats why we should workaround here - try set NoInheritance attribute
            if (pImageFormat != ImageFormat.Tiff)
            {
                //just check for allowance to write, by default FileShare.None
                saveMode = FileUtilities.CheckFileAccessForWrite(pFileName, true);
                switch (saveMode)
                {
                    case (int)CheckFileErrors.NoErrors:
                        break; //all is OK! 
                    case (int)CheckFileErrors.FreeSpaceErr:
                        throw new IOException("There is not enough space to save document"); //there is not enough free space                                                    
                    default:
                        throw new UnauthorizedAccessException("There is not enough privelegies to write to output file"); //another reasons
                }
            }
            else
            {
                //file IS TIFF and PRESENT and may be we are trying to append TIFF                
                if (pFileOverwriteMode == FileMode.Append)
                {
                    saveMode = FileUtilities.CheckFileAccessForRead(pFileName);
                    if (saveMode != (int)CheckFileErrors.NoErrors && saveMode != (int)CheckFileErrors.ErrorFileNotExists)
                        throw new UnauthorizedAccessException();
                }//if append (execute tests below if TIFF is saved in normal (with overwrite) mode)

                //just check for allowance to write, by default FileShare.None
                saveMode = FileUtilities.CheckFileAccessForWrite(pFileName, false);                
                switch (saveMode)
                {
                    case (int)CheckFileErrors.NoErrors:
                        break; //all is OK! 
                    case (int)CheckFileErrors.FreeSpaceErr:
                        throw new IOException("There is not enough space to save document"); //there is not enough free space                                                    
                    default:
                        throw new UnauthorizedAccessException("There is not enough privelegies to write to output file"); //another reasons
                }
            }
            #endregion check for availability to save file

            #region Save file

            if (pImageFormat == ImageFormat.Jpeg)
            {
                //Cоздание кодека для сохранения изображения в jpeg формат
                ImageCodecInfo encoder = ImageCodecInfo.GetImageEncoders()[0];
                foreach (ImageCodecInfo imgEncoder in ImageCodecInfo.GetImageEncoders())
                {
                    if (imgEncoder.MimeType == "image/jpeg")
                    {
                        encoder = imgEncoder;
                        break;
                    }
                }

                //Установить режим сжатия JPEG для используемого кодировщика
                EncoderParameters jpegParameters = new EncoderParameters(1);
                // The value is passed straight to the Quality parameter, which takes values from 0
                // to 100.
                jpegParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)pJPEGCompression);

                // Сохранение изображения в файл.
                try
                {
                    //pImages[0] - текущее изображение
                    pImages[0].Save(pFileName, encoder, jpegParameters);                  
                }
                catch (Exception ex)
                {
                    ProcessSaveException(ex, pFileName, "Can't save Drawing Tool image.");
                }
            }

            else if (pImageFormat == ImageFormat.Tiff)
            {
                //Сохранение изображения в TIFF
                if (pFileOverwriteMode != FileMode.Append)
                {
                    try
                    {
                        //pImages - поход TiffPaint, Bookmark и saveAsNew; один элемент Color и commonSave
                        TiffUtility.SaveMultipage(pFileName, pImages , pIsTIFFCompression);
                    }
                    catch (Exception ex)
                    {
                        ProcessSaveException(ex, pFileName, "Can't save Drawing Tool image.");
                    }
                }
                //Добавить изображение в последнюю страницу многостраничного TIFF файла
                else
                {
                    try
                    {
                        //pImages[0] - текущее изображение TiffPaint или Bookmark
                        TiffUtility.SaveToExistingFile(pFileName, pImages, pTempDirectory, pIsTIFFCompression);
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Instance.HandleException("Can't append TIFF frame.", ex);
                        MessageBox.ShowOKError(Locale.Ffailfulldisk);
                    }
                }
            }

            else
            {
                // Для всех форматов кроме JPEG и TIFF
                try
                {
                    //pImages[0] - текущее изображение
                    pImages[0].Save(pFileName, pImageFormat);
                }
                catch (Exception ex)
                {
                    ProcessSaveException(ex, pFileName, "Can't save Drawing Tool image.");
                }
            }

            #endregion Save file            
        }

        /// <summary>
        /// Получить формат (ImageFormat) сохранения рисунка
        /// </summary>
        /// <param name="pFileName">Имя файла (с пустым расширением)</param>
        /// <returns>формат изображения определенный расширением сохраняемого файла</returns>
        public static ImageFormat GetImageFormat(ref string pFileName)
        {
            string ext = Path.GetExtension(pFileName);
            if (string.IsNullOrEmpty(ext))
            {
                // No extension means BMP and ".bmp" is appended, changing the caller's name
                // through ref.
                pFileName = pFileName + ".bmp";
                return ImageFormat.Bmp;
            }

            ext = ext.ToLower();
            switch (ext)
            {
                case ".bmp":
                    return ImageFormat.Bmp;

                case ".jpg":
                case ".jpeg":
                    return ImageFormat.Jpeg;

                case ".tif":
                case ".tiff":
                    return ImageFormat.Tiff;

                default:
                    // An unknown extension is kept and ".bmp" appended after it, e.g. "a.png"
                    // becomes "a.png.bmp".
                    pFileName = pFileName + ".bmp";
                    return ImageFormat.Bmp;
            }
        }

        /// <summary>
        /// Создание имени файла из шаблона
        /// </summary>
        /// <param name="pPrefix">Префикс имени файла</param>
        /// <param name="pFolderName">Имя папки</param>
        /// <returns>сформированное имя файла</returns>
        public static string MakeSaveDialogFileName(string pPrefix, string pFolderName)
        {
            string tmpPath = Path.Combine(pFolderName, pPrefix);
            const string pattern = "{0}{1:00}{2}";
            int fileIdx = 0;
            // The first index with no BMP, JPEG or TIFF file of that name is chosen, e.g. "Img01"
            // existing gives "Img02"; the result has no folder or extension.
            while (File.Exists(string.Format(pattern, tmpPath, ++fileIdx, ".bmp")) ||
                    File.Exists(string.Format(pattern, tmpPath, fileIdx, ".jpg")) ||
                    File.Exists(string.Format(pattern, tmpPath, fileIdx, ".jpeg")) ||
                    File.Exists(string.Format(pattern, tmpPath, fileIdx, ".tif")) ||
                    File.Exists(string.Format(pattern, tmpPath, fileIdx, ".tiff")))
            { }

            return string.Format("{0}{1:00}", pPrefix, fileIdx);
        }

        /// <summary>
        /// Создание имени файла из шаблона для многостраничного изображения
        /// </summary>
        /// <remarks>
        /// Если существует TIFF с номером или хотя бы один файл страницы
        /// с этим номером, то номер пропускается.
        /// </remarks>
        /// <param name="pPrefix">Префикс имени файла</param>
        /// <param name="pFolderName">Имя папки</param>
        /// <param name="pFilesCount">Количество сохраняемых файлов</param>
        /// <returns>сформированное имя файла</returns>
        public static string MakeSaveDialogFileName(string pPrefix, string pFolderName, int pFilesCount)
        {
            string tmpPath = Path.Combine(pFolderName, pPrefix);
            const string pattern = "{0}{1:00}{2:00}{3}";	//добавлена еще одна позиция для нумерации мультипэйджей
            int fileIdx = 0;
            bool exit = false;
            while (!exit)
            {
                fileIdx++;
                // The number is accepted only if neither a TIFF nor any page file for it exists.
                exit = true;    //инициализируем exit в true, чтобы, когда при проверке обнаружится существование
                                //файла с некоторым номером, не был осуществлен выход из цикла.
                
                //Про сохранении всех страниц tiff в один файл отдельное имя файлам не присваиваем.
                if (File.Exists(string.Format(pattern, tmpPath, fileIdx, "", ".tif")) ||
                   File.Exists(string.Format(pattern, tmpPath, fileIdx, "", ".tiff")))
                {
                    exit = false;                   //если есть ТИФФ файлы, которые сохранены в одном файле,
                    continue;                       //присваиваем exit false для продолжения цикла
                }

                //Если ни для одной страницы не существует файла с именем tmpPath, fileIdx и
                //номером страницы, то имя не существует, и exit остается true
                for (int i = 1; i <= pFilesCount; i++)
                {
                    if (!File.Exists(string.Format(pattern, tmpPath, fileIdx, i, ".bmp")) &&
                        !File.Exists(string.Format(pattern, tmpPath, fileIdx, i, ".jpg")) &&
                        !File.Exists(string.Format(pattern, tmpPath, fileIdx, i, ".jpeg")))
                    {
                        continue;   //если ни один не существует, то проверяем следующую страницу
                    }
                    exit = false;   //если же хотя бы один файл существует, то меняем значение exit на false
                    break;
                }
            }

            // Returns prefix and index only; the caller appends page numbers and extension.
            return string.Format("{0}{1:00}", pPrefix, fileIdx);
        }

        #region AutoSave

        /// <summary>
        /// Получить имя для автосохранения
        /// </summary>
        /// <param name="fileExtension">Расширение</param>
        /// <returns>Строку <Префикс Автосохранения> + <Текущее время> + <Расширение></returns>
        public static string GetAutoSaveName(string fileExtension)
        {
            // The time keeps names unique per second; CorrectFileName replaces any invalid
            // characters from the extension.
            string autoSaveName = CorrectFileName(string.Format("IPb-{0}.{1}",
                                        DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"),
                                        fileExtension));
            return autoSaveName;
        }

        /// <summary>
        /// Проверка является ли файл TIFF файлом
        /// </summary>
        /// <param name="fileName">Имя файла без пути</param>
        /// <returns>True - если TIFF файл</returns>
        public static bool IsFileTiff(string fileName)
        {
            // Comparison is case-insensitive, so ".TIF" also counts.
            return (Path.GetExtension(fileName).ToLower().Equals(".tiff") || Path.GetExtension(fileName).ToLower().Equals(".tif"));
        }

        #endregion //AutoSave

        #endregion Static Methods

        #region Processing Save exception

        /// <summary>
        /// Действия после неудачного завершения сохранения. Удаление неудачно сохраненного файла
        /// Запись в лог ошибки, показать диалог с сообщением о том, что диск переполнен.
        /// </summary>
        /// <param name="pEx">Exception, полученное в неудачном сохраняющем методе</param>
        /// <param name="pFileName">Полный путь файла к неуданому сохраняющему файлу, нужен до удаления неудачного файла</param>
        /// <param name="pLogMessage">Текст сообщения, предваряющий лог. сообщение, характерное для сохраняющего файла метода</param>
        private static void ProcessSaveException(Exception pEx, string pFileName, string pLogMessage)
        {
            // Delete the corrupted file if it exists.
            if (File.Exists(pFileName))
            {
                try
                {
                    // The partly written file is removed so a corrupt image is not left behind; a
                    // failed delete is reported but does not stop the rest.
                    File.Delete(pFileName);
                }
                catch (Exception ex)
                {
                    ExceptionService.Instance.HandleException("Can't delete file which caused exception on save", ex);
                }
            }            
            ExceptionService.Instance.HandleException(pLogMessage, pEx);
            // The disk-full message is shown for every save failure, whatever the cause.
            MessageBox.ShowOKError(Locale.Ffailfulldisk);
        }

        #endregion Processing Save exception
    }
}
