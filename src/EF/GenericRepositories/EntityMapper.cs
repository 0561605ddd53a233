/*
 * Copies public property values that share both name and type from one object onto another, found
 * through the objects' runtime types, and returns the updated target.
 */
namespace Providers.EF.GenericRepositories
{
    public class EntityMapper<TParent, TChild> where TParent : class where TChild : class
    {
        public TChild CopyDiff(TParent parent, TChild child)
        {
            var parentProperties = parent.GetType().GetProperties();
            var childProperties = child.GetType().GetProperties();
            foreach (var parentProperty in parentProperties)
            {
                foreach (var childProperty in childProperties)
                {
                    // != compares object references, so boxed value types always count as
                    // different and are copied; equal strings held in separate instances are
                    // copied too.
                    if (parentProperty.Name == childProperty.Name && parentProperty.PropertyType == childProperty.PropertyType && parentProperty.GetValue(parent) != childProperty.GetValue(child))
                    {
                        childProperty.SetValue(child, parentProperty.GetValue(parent));
                        break;
                    }
                }
            }
            return child;
        }
    }
}
