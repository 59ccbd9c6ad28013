using System.Text.Json;
using System.Xml.Serialization;

namespace NORBETOR.Mining.Shared.WPF
{
    /// <summary>
    /// Defines serialization and retention (Lifetime of serialized object) policy
    /// </summary>
    public enum RetentionPolicy
    {
        /// <summary>
        /// No serialization (JSON/XML) to disk will occur.  This is best for data classes which may need some implicit logic
        /// at runtime.  These classes are later expected to be new'ed once more when the app is opened.
        /// </summary>
        None,
        /// <summary>
        /// RetentionPolicy.AcrossWindowInstances Means:
        /// Serialization is done when a Window instance is open/close.  The Parent container property (usually a class) will Window X of Window Y window instance
        /// started this class of data.
        /// </summary>
        AcrossWindowInstances,
        /// <summary>
        /// RetentionPolicy.AcrossApplicationSessions Means:
        /// Serialization done on application save/exit.  This is done to save changes across multiple Windows, Begin/End UOW
        /// </summary>
        AcrossApplicationSessions
    }
}
