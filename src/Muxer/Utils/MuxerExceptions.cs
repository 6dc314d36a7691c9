using System;

namespace Muxer.Utils
{
    class MuxerException : MuxException
    {
        public MuxerException(string message)
            : base(message)
        {
        }
    }

    class Illegal_index_file_format : MuxException
    {
        public Illegal_index_file_format(string message)
            : base(message)
        {
        }
    }

    class Illegal_meta_file_format : MuxException
    {
        public Illegal_meta_file_format(string message)
            : base(message)
        {
        }
    }

    class Value_does_not_exist : MuxException
    {
        public Value_does_not_exist(string fileName, string name)
            : base(String.Format("\"{0}\" is not found in \"{1}\".", name, fileName))
        {
        }
    }

    class Illegal_value : MuxException
    {
        public Illegal_value(string fileName, string name, string value)
            : base(String.Format("Illegal value \"{0}\" of \"{1}\" in \"{2}\".", value, name, fileName))
        {
        }
    }

    class InvalidMesValueException : MuxException
    {
        public InvalidMesValueException(string fileName, string name, string value)
            : base(String.Format("Invalid value \"{0}\" of \"{1}\" in \"{2}\".", value, name, fileName))
        {
        }
    }

    class IncorrectValueException : MuxException
    {
        public IncorrectValueException(string name, object value)
            : base(name + ": " + value)
        {
        }
    }

    class NotExistValueException : MuxException
    {
        public NotExistValueException(string name)
            : base(name + " does not exist")
        {
        }
    }

    /// <summary>The last GOP of a video stream ends before it is complete.</summary>
    class LastGOPDefective : MuxException
    {
        public LastGOPDefective()
            : base("The last GOP is defective")
        {
        }
    }

    class VC1NotAdvancedProfile : MuxException
    {
        public VC1NotAdvancedProfile()
            : base("VC-1 stream is not Advanced Profile")
        {
        }
    }
}
