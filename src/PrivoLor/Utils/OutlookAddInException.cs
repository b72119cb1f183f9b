/*
 * Exception used across the add-in that carries a read-only ShowOnForm flag, fixed at
 * construction, beside the message and an optional inner exception.
 */
using System;

namespace PrivoLor.Utils
{
    public class OutlookAddInException : Exception
    {
        private bool showOnForm;

        public bool ShowOnForm
        {
            get { return showOnForm; }
        }

        public OutlookAddInException(string message, bool showOnForm) : base(message)
        {
            this.showOnForm = showOnForm;
        }

        public OutlookAddInException(string message, Exception innerException, bool showOnForm)
            : base(message, innerException)
        {
            this.showOnForm = showOnForm;
        }
    }
}
