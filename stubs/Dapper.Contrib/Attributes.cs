// Stand-in for the Dapper.Contrib package: the attributes the entities carry.
using System;

namespace Dapper.Contrib
{
    /// <summary>
    /// The package's root namespace, imported by one file of the project.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Dapper.Contrib.Extensions
{
    /// <summary>
    /// The table a class is written to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string tableName)
        {
            Name = tableName;
        }

        public string Name { get; set; }
    }

    /// <summary>
    /// A key whose value the caller supplies; it is written on insert.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExplicitKeyAttribute : Attribute
    {
    }

    /// <summary>
    /// Write(false) keeps a property out of inserts and updates.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class WriteAttribute : Attribute
    {
        public WriteAttribute(bool write)
        {
            Write = write;
        }

        public bool Write { get; }
    }
}
