/*
 * Carries the case where no trip record is available into the common exception handling with
 * localized display text. Every constructor chains to the message-and-inner-exception one, so the
 * display fields are filled whichever constructor is used, and the parameterless and inner-only
 * forms take their message from the same localized key.
 */
using Torlalor.LorvoRix.Common.Exceptions;
using System;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.ReportManager
{
    [Serializable]
    public class NoTripRecordException : BaseException
    {
        public NoTripRecordException()
            : this(CommonViewModel.GetLocalizedContent("NoTripRecordException"), null)
        {
        }

        public NoTripRecordException(Exception innerException)
            : this(CommonViewModel.GetLocalizedContent("NoTripRecordException"), innerException)
        {
        }

        public NoTripRecordException(string message)
            : this(message, null)
        {
        }

        public NoTripRecordException(string message, Exception innerException)
            : base(message, innerException)
        {
            // Title, heading and suggestion all come from one localized key whatever message was
            // passed, ErrorId is fixed and no image is set.
            this.ErrorId = 100;
            this.TitleId = CommonViewModel.GetLocalizedContent("NoTripRecordException");
            this.HeadingId = CommonViewModel.GetLocalizedContent("NoTripRecordException");
            this.ImageId = string.Empty;
            this.SuggestionId = CommonViewModel.GetLocalizedContent("NoTripRecordException");
        }
    }
}
