// A stand-in for MicroStation's SDK (Bentley.DgnPlatformNET, its DgnEC and the EC libraries): the
// configuration, the active file with the item-type schemas and EC instances put into it, and the
// look-ups that find them.
using System;
using System.Collections.Generic;
using System.Linq;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.DgnPlatformNET.Elements;
using Bentley.EC.Persistence.Query;
using Bentley.ECObjects;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;

namespace Bentley.DgnPlatformNET
{
    /// <summary>
    /// MicroStation takes the environment's variables as configuration variables.
    /// </summary>
    public static class ConfigurationManager
    {
        public static bool IsVariableDefined(string name) { return Environment.GetEnvironmentVariable(name) != null; }
        public static string GetVariable(string name) { return Environment.GetEnvironmentVariable(name); }
    }

    public enum MSElementType { CellHeader = 2, SharedCellDefinition = 34 }
    public enum DgnModelRefType { Root = 1, Reference = 2 }

    public class DgnModelRef
    {
        public DgnModelRefType ModelRefType { get; set; } = DgnModelRefType.Root;
    }

    public class DgnModel : DgnModelRef
    {
        public string ModelName { get; set; }
    }

    public class DgnFile
    {
        public List<ECSchema> Schemas { get; } = new List<ECSchema>();
        public List<DgnECInstance> Instances { get; } = new List<DgnECInstance>();
    }
}

namespace Bentley.DgnPlatformNET.Elements
{
    public class Element
    {
        public MSElementType ElementType { get; set; }
    }
}

namespace Bentley.DgnPlatformNET.DgnEC
{
    public enum DgnECHostType { All, File }

    public class FindInstancesScopeOption
    {
        public FindInstancesScopeOption(DgnECHostType hostType, bool searchAttachments) { }
        public bool SearchPublicChildren { get; set; }
    }

    public class FindInstancesScope
    {
        public static FindInstancesScope CreateScope(DgnFile file, FindInstancesScopeOption option) { return new FindInstancesScope { File = file }; }
        internal DgnFile File { get; private set; }
    }

    /// <summary>
    /// An EC instance on an element: where the element is, and the model it belongs to.
    /// </summary>
    public class DgnECInstance : IECInstance
    {
        public string InstanceId { get; set; }
        public IECClass ClassDefinition { get; set; }
        public Element Element { get; set; }
        public DgnModelRef ModelRef { get; set; }
        public DgnModel Model { get; set; }
    }

    public class DgnECInstanceCollection : List<DgnECInstance> { }

    public class DgnECManager
    {
        public static DgnECManager Manager { get; } = new DgnECManager();

        public ECSchema LocateSchemaInScope(FindInstancesScope scope, string schemaName, int versionMajor, int versionMinor, SchemaMatchType matchType)
        {
            // Matches by name alone, ignoring the version numbers and match type, and gives null
            // when no schema has that name. MicroStation also checks the schema's version against
            // the match type.
            return scope.File.Schemas.FirstOrDefault(s => s.Name == schemaName);
        }

        /// <summary>
        /// The file's instances whose class is one of the query's classes.
        /// </summary>
        public DgnECInstanceCollection FindInstances(FindInstancesScope scope, ECQuery query)
        {
            DgnECInstanceCollection found = new DgnECInstanceCollection();
            found.AddRange(scope.File.Instances.Where(i => query.Classes.Contains(i.ClassDefinition)));
            return found;
        }
    }
}

namespace Bentley.ECObjects
{
    public enum SchemaMatchType { LatestCompatible }
}

namespace Bentley.ECObjects.Schema
{
    public interface IECClass
    {
        string DisplayLabel { get; }
    }

    public class ECClass : IECClass
    {
        public ECClass(string displayLabel) { DisplayLabel = displayLabel; }
        public string DisplayLabel { get; set; }
    }

    public class ECSchema
    {
        private readonly List<IECClass> classes = new List<IECClass>();
        public ECSchema(string name) { Name = name; }
        public string Name { get; }
        public void AddClass(IECClass ecClass) { classes.Add(ecClass); }
        public IECClass[] GetClasses() { return classes.ToArray(); }
    }
}

namespace Bentley.ECObjects.Instance
{
    public interface IECInstance
    {
        string InstanceId { get; }
    }
}

namespace Bentley.EC.Persistence.Query
{
    public class SelectCriteria
    {
        public bool SelectAllProperties { get; set; }
    }

    public class ECQuery
    {
        public ECQuery(params IECClass[] classes) { Classes = classes; }
        public IECClass[] Classes { get; }
        public SelectCriteria SelectClause { get; } = new SelectCriteria();
    }
}
