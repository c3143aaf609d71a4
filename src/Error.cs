/*
 * An exception that carries a Guid Id, which keeps a fixed default unless a constructor gets a
 * non-empty Guid or a string that parses as one; an optional message goes to the base exception.
 */
using System;

namespace galdalio.sw.libary.system
{
    public class Error : Exception
    {
        public Guid Id { get; set; } = new Guid("{865655C1-DB3B-491E-AD67-E34DBC76E0C0}");

        public Error(Guid ErrorId)
        {
            // Guid.Empty counts as no id, so the default stays.
            if (ErrorId != Guid.Empty) Id = ErrorId;
        }

        public Error(string ErrorId)
        {
            try
            {
                // Malformed text makes new Guid throw; the empty catch swallows that and leaves
                // the default Id.
                if (!string.IsNullOrWhiteSpace(ErrorId)) Id = new Guid(ErrorId);
            }
            catch { }
        }

        public Error(Guid ErrorId, string Message) : base(Message)
        {
            if (ErrorId != Guid.Empty) Id = ErrorId;
        }

        public Error(string ErrorId, string Message) : base(Message)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(ErrorId)) Id = new Guid(ErrorId);
            }
            catch { }
        }
    }
}
