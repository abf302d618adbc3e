/*
 * Carries an export configuration error into the common exception handling with localized display
 * text. Every constructor chains to the message-and-inner-exception one, so the display fields are
 * filled whichever constructor is used. The parameterless and inner-only forms also take their
 * message from the same localized key.
 */
using Torlalor.LorvoRix.Common.Exceptions;
using System;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.ReportManager
{
    [Serializable]
    public class ExportConfigSettingException : BaseException
    {
        public ExportConfigSettingException()
            : this(CommonViewModel.GetLocalizedContent("ExportConfigSettingException"), null)
        {
        }

        public ExportConfigSettingException(Exception innerException)
            : this(CommonViewModel.GetLocalizedContent("ExportConfigSettingException"), innerException)
        {
        }

        public ExportConfigSettingException(string message)
            : this(message, null)
        {
        }

        public ExportConfigSettingException(string message, Exception innerException)
            : base(message, innerException)
        {
            // Title, heading and suggestion all come from one localized key whatever message was
            // passed, ErrorId is fixed and no image is set.
            this.ErrorId = 100;
            this.TitleId = CommonViewModel.GetLocalizedContent("ExportConfigSettingException");
            this.HeadingId = CommonViewModel.GetLocalizedContent("ExportConfigSettingException");
            this.ImageId = string.Empty;
            this.SuggestionId = CommonViewModel.GetLocalizedContent("ExportConfigSettingException");
        }
    }
}
