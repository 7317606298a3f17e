/*
 * Declares a contract that compresses image bytes at a given percentage, using a destination path.
 */
namespace ToolRegister.DependencyService
{
    public interface IImageCompress
    {
        byte[] CompressImage(byte[] imageData, string destinationPath, int compressPercentage);
    }
}
