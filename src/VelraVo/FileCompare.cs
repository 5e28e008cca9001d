using System.Collections.Generic;
using System.IO;

namespace VelraVo
{
    /// <summary>
    /// Equality on name and size only; the folder and the contents are ignored. The hash is built
    /// from the same two fields so that it stays consistent with Equals.
    /// </summary>
    class FileCompare : IEqualityComparer<FileInfo>
    {
        public FileCompare()
        {
        }

        public bool Equals(FileInfo f1, FileInfo f2)
        {
            // 2 files are the same if they have the same name and size.
            bool result = (f1.Name == f2.Name) && (f1.Length == f2.Length);
            // Mismatches are logged, so using this comparer in a set operation can write many log
            // lines.
            if (!result)
            {
                if (f1.Name != f2.Name)
                {
                    CommonFunc.ShowLogMsg("CommonFunc", "FileCompare", " File Name is not equal.", false, "");
                }
                if (f1.Length != f2.Length)
                {
                    CommonFunc.ShowLogMsg("CommonFunc", "FileCompare", " File Length is not equal.", false, "");
                }

                CommonFunc.ShowLogMsg("CommonFunc", "FileCompare", " Src File Name:" + f1.FullName + ", Length:" + f1.Length, false, "");
                CommonFunc.ShowLogMsg("CommonFunc", "FileCompare", " Des File Name:" + f2.FullName + ", Length:" + f2.Length, false, "");
            }
            return result;
        }

        public int GetHashCode(FileInfo fi)
        {
            // For example, a.txt of length 10 and a.txt1 of length 0 both produce "a.txt10" and
            // collide, which is harmless because Equals still tells them apart.
            string s = string.Format("{0}{1}", fi.Name, fi.Length);
            return s.GetHashCode();
        }
    }
}
