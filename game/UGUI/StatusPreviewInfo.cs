/*
 * Read-only title text, status text, and an IPreviewStarter used to start the preview.
 */
using UnityEngine;

namespace UGUI
{
    public interface StatusPreviewInfo
    {
        string title_text
        {
            get;
        }

        string status_text
        {
            get;
        }

        IPreviewStarter preview_starter
        {
            get;
        }
    }
}
