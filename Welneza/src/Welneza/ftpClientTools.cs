/*
 * Callback signatures for FTP listing, per-file and all-file completion, progress text, and status
 * changes.
 */
namespace Welneza
{
    public delegate void FtpListComplete(FtpCtrlList ctrlList);
    public delegate void FtpAllFileComplete(DownloadUpload du);
    public delegate void FtpFileComplete(DownloadUpload du);
    public delegate void FtpProgress(string text);
    public delegate void FtpStatusChange(string text);
}
