/*
 * Fluent builder for IFilter: each setter returns the builder so calls chain, and Build yields the
 * filter.
 */
namespace BelriVo.Core.DataStore
{
    public interface IFilterBuilder
    { 
        IFilterBuilder Editable(bool value);
        IFilterBuilder FilterName(string value);
        IFilterBuilder IsMailGroupMode(bool value);
        IFilterBuilder OperateCondition(IOperateCondition value);
        IFilter Build();
    }
}
