using System;
using System.Runtime.InteropServices;

namespace FaPiaoService.PellaTix.CommonBase.PDF
{
    class PDFtoX
    {

        #region ENUM
        public enum YCANPDF_ERR
        {
            YCANPDF_ERR_SUCCESS = 0,
            YCANPDF_ERR_UNKNOW = -1,
            YCANPDF_ERR_ENCRYPTED = -2,
            YCANPDF_ERR_NOCOPY = -3
        };

        public enum YCANPDF_IMAGE
        {
            YCANPDF_IMAGE_BMP = 1,
            YCANPDF_IMAGE_JPG = 2,
            YCANPDF_IMAGE_TIF = 3,
            YCANPDF_IMAGE_PNG = 4,
            YCANPDF_IMAGE_GIF = 5,
            YCANPDF_IMAGE_PCX = 6,
            YCANPDF_IMAGE_TGA = 7,
        };
        #endregion

        #region DLL引用

        //**************************************************基本信息
        /**
        * 函数	: GetPDFToXVersion
        * 功能	: 查询版本号
        * 参数	:
        * 返回	:版本号
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int GetPDFToXVersion();

        /**
        * 函数名: GetExportImageLastError
        * 功  能: 获取最后一次错误码
        * 参  数:
        * 返  回: 返回最近的错误码
        *         YCANPDF_ERR
        * 备  注: 操作失败后调用，获取错误码
        */
        [DllImport("PDFToX.dll")]
        public static extern int GetExportImageLastError();

        //**************************************************导出图片
        /**
        * 函数	: SetRCPath
        * 功能	: 设置RC路径
        * 参数	: rc_path字符串路径
        * 返回	: 成功
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int SetRCPath([MarshalAs(UnmanagedType.LPStr)]string rc_path);

        /**
        * 函数	: GetImageOptionsHandle
        * 功能	: 开启图片配置句柄
        * 参数	: imageType图片类型
        * 返回	: 成功：返回 > 0
        *         失败：返回 <= 0
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int GetImageOptionsHandle(YCANPDF_IMAGE imageType);

        /**
        * 函数	: CloseImageOptionsHandle
        * 功能	: 关闭图片配置句柄
        * 参数	: hOptions图片配置句柄
        * 返回	: 成功：返回YCANPDF_ERR_SUCCESS（YCANPDF_ERR）
        *         失败：其他
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int CloseImageOptionsHandle(int hOptions);

        //二值化
        /**
        * 函数	: SetImageThreshold
        * 功能	: 设置阈值
        * 参数	: hOptions图片配置句柄
        *         threshold阈值
        * 返回	: 成功：返回YCANPDF_ERR_SUCCESS（YCANPDF_ERR）
        *         失败：其他
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int SetImageThreshold(int hOptions, int threshold);

        //JPEG
        /**
        * 函数	: SetJpegQuality
        * 功能	: 设置JPG图片压缩率
        * 参数	: hOptions图片配置句柄
        *         quality压缩率
        * 返回	: 成功：返回YCANPDF_ERR_SUCCESS（YCANPDF_ERR）
        *         失败：其他
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int SetJpegQuality(int hOptions, float quality);

        /**
        * 函数	: SetJpegProgressive
        * 功能	: 设置JPG存储方式
        * 参数	: hOptions图片配置句柄
        *         progressive渐进式存储：1-压缩，0-不压缩
        * 返回	: 成功：返回YCANPDF_ERR_SUCCESS（YCANPDF_ERR）
        *         失败：其他
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int SetJpegProgressive(int hOptions, char progressive);

        /**
        * 函数	: SetJpegOptimize
        * 功能	: 设置JPG优化参数
        * 参数	: hOptions图片配置句柄
        *         optimize优化参数：1-优化，0-不优化
        * 返回	: 成功：返回YCANPDF_ERR_SUCCESS（YCANPDF_ERR）
        *         失败：其他
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int SetJpegOptimize(int hOptions, char optimize);

        /**
        * 函数	: SetJpegSubSampling
        * 功能	: 设置灰度色彩
        * 参数	: hOptions图片配置句柄
        *         subSampling灰度色彩：0-自动，2-灰度，3-RGB
        * 返回	: 成功：返回YCANPDF_ERR_SUCCESS（YCANPDF_ERR）
        *         失败：其他
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int SetJpegSubSampling(int hOptions, int subSampling);

        //TIF
        /**
        * 函数	: SetTIFMutableFrames
        * 功能	: 设置TIFF优化参数
        * 参数	: hOptions图片配置句柄
        *         mutableFrames优化参数：1-优化，0-不优化
        * 返回	: 成功：返回YCANPDF_ERR_SUCCESS（YCANPDF_ERR）
        *         失败：其他
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int SetTiffMutableFrames(int hOptions, char mutableFrames);

        /**
        * 函数	: SetTIFComression
        * 功能	: 设置TIFF压缩方式
        * 参数	: hOptions图片配置句柄
        *         comression压缩方式：0-不压缩，1-ZIP压缩，2-CCITT压缩
        * 返回	: 成功：返回YCANPDF_ERR_SUCCESS（YCANPDF_ERR）
        *         失败：其他 
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int SetTiffComression(int hOptions, int comression);

        //PNG
        /**
        * 函数	: SetPNGInterlaced
        * 功能	: 设置PNG交错参数
        * 参数	: hOptions图片配置句柄
        *         interlaced压缩方式：1-交错，0-不交错
        * 返回	: 成功：返回YCANPDF_ERR_SUCCESS（YCANPDF_ERR）
        *         失败：其他
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int SetPngInterlaced(int hOptions, char interlaced);

        //基础
        /**
        * 函数	: SetImageXDpi
        * 功能	: 设置x输出图片分辨率
        * 参数	: hOptions图片配置句柄
        * 		  xDpi x分辨率，默认系统值
        * 返回	: 成功：返回YCANPDF_ERR_SUCCESS（YCANPDF_ERR）
        *         失败：其他
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int SetImageXDpi(int hOptions, int xDpi);

        /**
        * 函数	: SetImageYDpi
        * 功能	: 设置y输出图片分辨率
        * 参数	: hOptions图片配置句柄
        * 		  yDpi y分辨率，默认系统值
        * 返回	: 成功：返回YCANPDF_ERR_SUCCESS（YCANPDF_ERR）
        *         失败：其他
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int SetImageYDpi(int hOptions, int yDpi);

        /**
        * 函数	: SetImageGrayScale
        * 功能	: 设置灰度输出
        * 参数	: hOptions图片配置句柄
        * 		  grayScale灰度输出：1-灰度，0-彩色
        * 返回	: 成功：返回YCANPDF_ERR_SUCCESS（YCANPDF_ERR）
        *         失败：其他
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int SetImageGrayScale(int hOptions, char grayScale);

        /**
        * 函数	: SetImageBits
        * 功能	: 设置图片位数，如果没有设置，默认24位
        * 参数	: hOptions图片配置句柄
        * 		  bits图片位数：多选一：1、8、16、24、32、48、64
        * 返回	: 成功：返回YCANPDF_ERR_SUCCESS（YCANPDF_ERR）
        *         失败：其他
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int SetImageBits(int hOptions, int bits);

        //**************************************************注册库
        /**
        * 函数	: RegisterPDFToXWithKey
        * 功能	: 根据正确的key注册PDFToX库
        * 参数	: key字符串
        * 返回	: 成功：1
        *       : 失败：其他
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int RegisterPDFToXWithKey([MarshalAs(UnmanagedType.LPStr)]string key);

        //**************************************************导出图片

        /**
        * 函数	: ExportSingleImage
        * 功能	: 导出单页图片（分辨率200），导出图片后缀系统自动添加
        * 参数	: hPDF，pdf句柄
        *         hOptions图片配置句柄
        * 		  nPage 进行处理的页码
        * 		  szImageFileName输出文件名
        * 		  flag=APPEND_EXT表示导出图片后缀系统自动添加，否则将szImageFileName作为文件名全称
        * 返回	: PDF成功导出返回YCANPDF_ERR_SUCCESS，否则返回其他
        * 备注	:
        */
        [DllImport("PDFToX.dll")]
        public static extern int ExportSingleImage(int hPDF, int hOptions, int nPage, [MarshalAs(UnmanagedType.LPStr)]string szImageFileName, byte flag);

        public delegate int CB_PROGRESS(int nMin, int nMax, int nCur);

        /**
        * 函数	: ExportMultipleImages
        * 功能	: 导出多页图片，导出图片名称为“szPREFIX_数字”
        * 参数	: hPDF，pdf句柄
        * 		  hOptions图片配置句柄
        * 		  szDir输出目录
        * 		  szPREFIX输出文件名前缀
        * 		  flag：YCANPDF_APPEND_EXT表示导出图片后缀系统自动添加，否则将szImageFileName作为文件名全称
        *         ProgressFun表示回调，可以传NULL
        * 返回	: PDF成功导出，返回YCANPDF_ERR_SUCCESS
        * 备注	: 导出文件最大数量为9页
        */
        [DllImport("PDFToX.dll")]
        public static extern int ExportMultipleImages(int hPDF, int hOptions, [MarshalAs(UnmanagedType.LPStr)]string a3, [MarshalAs(UnmanagedType.LPStr)]string szDir, [MarshalAs(UnmanagedType.LPStr)] string szPrefix, char flag, CB_PROGRESS ProgressFun);

        //**************************************************解析pdf
        /**
        * 函数		:YCANPDF_EXPORT OpenPDF(const char* szPDFFileName, const char* szPWD)
        * 功能		:加载pdf文件
        * 参数		:pdf文件路径
        * 返回		:pdf句柄
        * 备注		:
        */
        [DllImport("PDFToX.dll")]
        public static extern int OpenPDF([MarshalAs(UnmanagedType.LPStr)]string szPDFFileName, [MarshalAs(UnmanagedType.LPStr)]string szPWD);

        /**
        * 函数		:YCANPDF_EXPORT YCANPDF_ERR ClosePDF(int hPDF)
        * 功能		:关闭pdf文件
        * 参数		:hPDF pdf句柄
        * 返回		:成功：YCANPDF_ERR_SUCCESS（YCANPDF_ERR）
        *           :失败：其他
        * 备注		:
        */
        [DllImport("PDFToX.dll")]
        public static extern YCANPDF_ERR ClosePDF(int hPDF);

        /**
        * 函数		:YCANPDF_EXPORT GetPageCount(int hPDF)
        * 功能		:获取PDF文件页数
        * 参数		:hPDF pdf句柄
        * 返回		:成功：页数>0
        *           :失败：其他
        * 备注		:
        */
        [DllImport("PDFToX.dll")]
        public static extern int GetPageCount(int hPDF);

        /**
        * 函数		:YCANPDF_EXPORT GetPageHeight(int hPDF, int nPage)
        * 功能		:获取PDF指定页高度，以为单位
        * 参数		:hPDF pdf句柄
        *           :nPage 页数
        * 返回		:成功：高度>0
        *           :失败：其他
        * 备注		:
        */
        [DllImport("PDFToX.dll")]
        public static extern int GetPageHeight(int hPDF, int nPage);

        /**
        * 函数		:YCANPDF_EXPORT GetPageWidth(int hPDF, int nPage)
        * 功能		:获取PDF指定页宽度，以为单位
        * 参数		:hPDF pdf句柄
        *           :nPage 页数
        * 返回		:成功：宽度>0
        *           :失败：其他
        * 备注		:
        */
        [DllImport("PDFToX.dll")]
        public static extern int GetPageWidth(int hPDF, int nPage);

        /**
        * 函数		:YCANPDF_EXPORT YCANPDF_ERR OpenBase64PDF(const char* szBase64Buffer, const char* szPWD)
        * 功能		:加载base64文件
        * 参数		:szBase64Buffer，base64字符串
        *           :szPWD pdf密码
        * 返回		:pdf句柄
        * 备注		:
        */
        [DllImport("PDFToX.dll")]
        public static extern YCANPDF_ERR OpenBase64PDF([MarshalAs(UnmanagedType.LPStr)] string szBase64Buffer, [MarshalAs(UnmanagedType.LPStr)] string szPWD);


        /**
        * 函数		:YCANPDF_EXPORT int ExportBase64SingleImage64(int hPDF, int hOptions, int nPage)
        * 功能		:将PDF文件写入内存，再读出base64
        * 参数		:hPDF，pdf句柄
        *           hOptions图片配置句柄
        *           nPage 进行处理的页码
        * 返回		:成功：返回base64句柄
        *           失败：其他
        * 备注		:
        */
        [DllImport("PDFToX.dll")]
        public static extern int ExportBase64SingleImage(int hPDF, int hOptions, int nPage);

        /**
        * 函数		:YCANPDF_EXPORT int GetBase64Size(int hBase64)
        * 功能		:获取Base64长度
        * 参数		:hBase64，base64句柄
        * 返回		:整个base64字符串长度
        * 备注		:
        */
        [DllImport("PDFToX.dll")]
        public static extern int GetBase64Size(int hBase64);

        /**
        * 函数		:YCANPDF_EXPORT unsigned char GetBase64Char(int hBase64, int index)
        * 功能		:获取Base64指定位数
        * 参数		:hBase64，base64句柄
        *           index Base64指定位置下标
        * 返回		:Base64指定位置的字符
        * 备注		:
        * 备注:index使用方式如下
        * char* szBase64 = new char[GetBase64Size(handle) + 1]; //或两倍，根据数据而定(已测)
        * must_count = 2000; //或两倍，根据数据而定(已测)
        * for (int i = 0; i < must_count; ++i)
        * {
        *      szBase64[i] = GetBase64Char(handle, i);
        * }
        * szBase64[i] = 0;
        */
        [DllImport("PDFToX.dll")]
        public static extern byte GetBase64Char(int hBase64, int index);

        /**
        * 函数		:YCANPDF_EXPORT YCANPDF_ERR CloseBase64(int hBase64)
        * 功能		:关闭base64文件
        * 参数		:hBase64，base64句柄
        * 返回		:成功：返回YCANPDF_ERR_SUCCESS（YCANPDF_ERR）
        *           :失败：其他
        * 备注		:
        */
        [DllImport("PDFToX.dll")]
        public static extern void CloseBase64(int hBase64);

        #endregion

        //Init 注册pdf，并设置图片参数等信息
        private static bool Init(out int imageOptionsHandle, out string error)
        {
            error = "";
            imageOptionsHandle = 0;
            if (PDFtoX.RegisterPDFToXWithKey("YOUR_PDFTOX_LICENSE_KEY") == 0)
            {
                error = "PDF注册失败！";
                return false;
            }

            SetRCPath(AppDomain.CurrentDomain.BaseDirectory + @"rc");
            imageOptionsHandle = GetImageOptionsHandle(YCANPDF_IMAGE.YCANPDF_IMAGE_JPG);
            SetImageXDpi(imageOptionsHandle, 200);
            SetImageYDpi(imageOptionsHandle, 200);
            return true;
        }

        /// <summary>
        /// 转换PDF的第一页为JPG图片
        /// </summary>
        /// <param name="pdfFileName">pdf文件路径</param>
        /// <param name="pdfPwd">pdf密码</param>
        /// <param name="jpgFileName">pdf转jpg文件保存路径</param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool FirstPDF2JPG(string pdfFileName, string pdfPwd, string jpgFileName, out string error)
        {
            if (!Init(out int imageOptionsHandle, out error))
            {
                return false;
            }

            int pdfHandle = OpenPDF(pdfFileName, pdfPwd);
            if (pdfHandle <= 0)
            {
                CloseImageOptionsHandle(imageOptionsHandle);
                error = "打开PDF失败";
                return false;
            }
            else
            {
                try
                {
                    int PageCount = GetPageCount(pdfHandle);
                    if (PageCount < 1)
                    {
                        error = "获取PDF总页数失败";
                        return false;
                    }
                    else
                    {
                        if (ExportSingleImage(pdfHandle, imageOptionsHandle, 1, jpgFileName, 1) < 0)
                        {
                            error = "导出图片失败";
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    error = e.Message;
                    return false;
                }
                finally
                {
                    CloseImageOptionsHandle(imageOptionsHandle);
                    ClosePDF(pdfHandle);
                }
            }
        }
    }
}
