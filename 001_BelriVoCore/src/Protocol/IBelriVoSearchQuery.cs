/*
 * Opaque search query; GetSearchQuery returns the backend object as a plain object.
 */
namespace BelriVo.Core.Protocol {
	public interface IBelriVoSearchQuery {
		object GetSearchQuery();
	}
}
