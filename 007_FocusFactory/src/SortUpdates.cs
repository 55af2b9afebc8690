/*
 * Accepts an upgrade package posted with the current web request. It keeps the first posted file
 * only when its extension is .zip, saving it under cache/upgrade/ beneath the configured web path
 * and creating that folder if needed. The bool result reports success, and the out message carries
 * either the saved file name or an error text.
 */
using System;
using Focus.Config;
using Focus.Common;
namespace Focus.Factory
{
    /// <summary>
    /// 版本升级类
    /// </summary>
    public class SortUpdates
    {
        /// <summary>
        /// 上传升级文件
        /// </summary>
        /// <param name="upfilemsg">上传文件信息</param>
        /// <returns>返回执行状态</returns>
        public static bool UpladSoftUpFile(out string upfilemsg)
        {
            string strContentType;
            string strType;
            string uploadDirpath;
            string saveFilePath;
            string fileName;
            bool result=false;
            //获取上传文件名称
            fileName=System.IO.Path.GetFileName(System.Web.HttpContext.Current.Request.Files[0].FileName);
            //获取上传文件的扩展名
            strType=System.IO.Path.GetExtension(fileName).ToLower();
            //获取上传文件的类型
            strContentType=System.Web.HttpContext.Current.Request.Files[0].ContentType.ToLower();
            upfilemsg="";
            // The extension is lowercased first, so "Patch.ZIP" passes. Any other extension, or
            // none at all, is refused without saving anything.
            if (strType.Equals(".zip"))
            {
                //获取上传文件升级包的物理路径
                uploadDirpath=Utils.GetMapPath(BaseConfigs.GetWebpath + "cache/upgrade/");
                //判断升级目录在服务器是否存在
                if (!System.IO.Directory.Exists(uploadDirpath))
                {
                    //系统没有找到目录，就重建一个目录
                    Utils.CreateDir(uploadDirpath);
                }
                //保存上传的Zip格式的升级包
                saveFilePath=uploadDirpath + fileName;
                // GetFileName above strips any client-side folders, so the package lands directly
                // in the upgrade folder under its own name.
                System.Web.HttpContext.Current.Request.Files[0].SaveAs(saveFilePath);
                // On success the message holds the bare file name rather than a status text.
                upfilemsg=fileName;
                result=true;
            }
            else
            {
                // On refusal the message holds the error text and the result stays false.
                upfilemsg="不允许上传此类型文件。";
            }
            return result;
        }

    }
}
