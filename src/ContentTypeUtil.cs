/*
 * Maps an image file path to its MIME type by extension. It returns an empty string for a null or
 * empty path, for a path with no extension and for an extension not in the table.
 */
using System.Collections.Generic;
using System.IO;

public class ContentTypeUtil
{
    public static Dictionary<string, string> MimeTypes =
        new Dictionary<string, string>
    {
        {"jpe","image/jpeg"},
        {"jpeg","image/jpeg"},
        {"jpg","image/jpeg"},
        {"png","image/png" }
    };

    public static string GetFileContentType(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return "";
        }
        var fileInfo = new FileInfo(path);
        if (string.IsNullOrEmpty(fileInfo.Extension))
        {
            return "";
        }
        // The extension keeps its dot: "photo.JPG" gives ".JPG", index 1 gives "JPG", and
        // lowercasing finds image/jpeg.
        var fileEx = fileInfo.Extension.Split('.')[1];
        string contentType;
        if (!MimeTypes.TryGetValue(fileEx.ToLower(), out contentType))
        {
            return "";
        }
        return contentType;
    }
}
