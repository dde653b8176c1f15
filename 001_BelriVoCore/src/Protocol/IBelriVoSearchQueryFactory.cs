/*
 * Builds search queries for delivery dates, a Message-ID or all messages. Not, And and Or combine
 * existing queries into new ones.
 */
using System;

namespace BelriVo.Core.Protocol {
	public interface IBelriVoSearchQueryFactory {
		IBelriVoSearchQuery DeliveredBefore(DateTime date);
		IBelriVoSearchQuery DeliveredAfter(DateTime date);
		IBelriVoSearchQuery Not(IBelriVoSearchQuery query);
		IBelriVoSearchQuery And(IBelriVoSearchQuery left, IBelriVoSearchQuery right);
		IBelriVoSearchQuery Or(IBelriVoSearchQuery left, IBelriVoSearchQuery right);
		IBelriVoSearchQuery All();
		IBelriVoSearchQuery MessageId(string value);
	}
}
