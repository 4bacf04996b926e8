/*
 * File-store contract over string paths: existence and length queries, plus write, move and delete
 * operations that each return a string.
 */
namespace TTSDK
{
    internal interface ISaveFileStore
    {
        bool Exists(string path);

        long GetLength(string path);

        string WriteAllBytes(string path, byte[] data);

        string Move(string sourcePath, string destinationPath);

        string Delete(string path);
    }
}
