/*
 * Counts calls toward a target and reports when the count has reached it.
 */
namespace AlviZa
{
    class TimerCounter
    {
        public int count;
        public int targetcount = 5;

        public TimerCounter(int maxcount)
        {
            SetTimeCountMax(maxcount);
        }
        public bool CountUp()
        {
            count++;
            return CheckCount();
        }
        public void reset()
        {
            count = 0;
        }
        public bool CheckCount()
        {
            return count >= targetcount;
        }
        public void SetTimeCountMax(int maxcount)
        {
            // Starts one below the target, so the next CountUp already reports true; e.g. maxcount
            // 5 sets count 4, and CountUp makes it 5, and 5 >= 5. After reset, five calls are
            // needed.
            count = maxcount - 1;
            if (count < 0)
                count = 0;
            targetcount = maxcount;
        }
        public void SetCount(int icount)
        {
            count = icount;
            if (count < 0)
                count = 0;
        }
    }
}
