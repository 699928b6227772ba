using System;
using System.Collections.Generic;

namespace SyveRa
{
    /// <summary>
    /// Dependency container access; Get returns the registered instance for T.
    /// </summary>
    public interface ITinjectExtension
    {
        /// <summary>
        ///  Public Singletons Dictionary, intended for read only access.
        /// </summary>
        Dictionary<Type, object> Singletons { get; }

        object Get<T>(object o);
        /// <summary>
        /// Resolves an implementation by class name instead of by type alone.
        /// </summary>
        object GetNamed<T>(string className, object o);

    }
}
