/*
 * Builds a map from job type to handler type by reflecting over assemblies for concrete classes
 * implementing IJobHandler<,>, keyed by that interface's first type argument. Register fills the
 * map; the indexer and GetHandlerType read it. Default is one shared instance.
 */
using System.Reflection;

namespace AnalysisCluster.Shared.Jobs
{
    public class JobHandlerRegister
    {
        public void Register(params Assembly[] assemblies)
        {
            foreach (Assembly assembly in assemblies)
            {
                Register(assembly);
            }
        }

        public Type this[Type t] => GetHandlerType(t);

        public Type GetHandlerType(Type jobType)
        {
            // Throws KeyNotFoundException for a job type that no scanned handler declares.
            return handlerTypes[jobType];
        }

        public IEnumerable<Type> GetJobTypes()
        {
            return handlerTypes.Keys;
        }

        public IEnumerable<Type> GetHandlerTypes()
        {
            return handlerTypes.Values;
        }

        private readonly Dictionary<Type, Type> handlerTypes = new();
        public static JobHandlerRegister Default { get; } = new JobHandlerRegister();

        private void Register(Assembly assembly)
        {
            IEnumerable<Type> types = GetImplementingTypes(typeof(IJobHandler<,>), assembly);
            foreach (Type type in types)
            {
                Register(type);
            }
        }

        private IEnumerable<Type> GetImplementingTypes(Type openGenericType, Assembly assembly)
        {
            // Keeps concrete types that have at least one interface and either a generic base type
            // or a generic interface whose definition IJobHandler<,> is assignable from.
            return assembly
                .GetTypes()
                .Where(t => !t.IsAbstract) // Concrete types only
                .Where(t => t.GetInterfaces()
                .Any(i =>
                    (t.BaseType?.IsGenericType == true && openGenericType.IsAssignableFrom(t.BaseType.GetGenericTypeDefinition())) ||
                    (i.IsGenericType && openGenericType.IsAssignableFrom(i.GetGenericTypeDefinition()))));

        }

        private void Register(Type type)
        {
            Type genericInterfaceType = type.GetInterfaces().First(inter => inter.IsGenericType && inter.GetGenericTypeDefinition() == typeof(IJobHandler<,>));
            Type jobType = genericInterfaceType.GenericTypeArguments[0];
            // Dictionary.Add throws on a second handler for the same job type, which includes
            // registering the same assembly twice.
            handlerTypes.Add(jobType, type);
        }
    }
}
