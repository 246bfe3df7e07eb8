/*
 * Implemented by the builders here, whose Build creates the entity from the collected values.
 */
namespace Melbevex.Domain.Generic
{
    public interface IBaseBuilder<T>
    {
        T Build();
    }
}
