/*
 * Picks a random time of day from the injected Random, so a Random built with a fixed seed always
 * gives the same result.
 */
using System;
using System.Linq;

namespace DRARINIX.Common.Droid
{
    public class RandomGenerator
    {
        private Random _random { get; }

        /// <param name="random"></param>
        public RandomGenerator(Random random)
        {
            _random = random;
        }

        /// <summary>
        /// ランダムな時刻を算出
        /// </summary>
        /// <returns></returns>
        public virtual TimeSpan GenerateNextRequestableTime()
        {
            //0-6時と12時は除外。7-23時からランダムな時間を設定
            var requestableTimes = Enumerable.Range(0, 24).
                                            Where(arg => (arg >= 7) && (arg != 12)).ToList();
            // There are 16 candidate hours, 7 to 11 and 13 to 23, indexed 0 to 15. For example,
            // index 5 gives 13.
            var nextScheduleHour = requestableTimes.ElementAt(_random.Next(0, requestableTimes.Count));
            var max = 0;
            // For hours 9 to 19 the minute is drawn from 10 to 59, otherwise from 0 to 59; seconds
            // are 0 to 59. For example, 10:05 can never occur, but 07:05 can.
            if (9 <= nextScheduleHour && nextScheduleHour <= 19)
            {
                max = 10;
            }
            var min = _random.Next(max, 60);
            var second = _random.Next(60);
            return new TimeSpan(nextScheduleHour, min, second);
        }
    }
}
