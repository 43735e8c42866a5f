/*
 * Counts ticks around a fixed period. Each TickComplete call advances the position by one and
 * wraps it modulo the duration, and returns true on the tick that wraps it to zero. With duration
 * 3 starting at 0, it returns false, false, true.
 */
using System;

namespace Alnetix {
    class Cycle {
        int current, duration;

        public Cycle(int duration) {
            // Starts at a random phase, so cycles of equal duration created together need not
            // complete on the same tick.
            this.Initialize(duration, RandomHelper.Random(duration));
        }

        public Cycle(int duration, int current) {
            this.Initialize(duration, current);
        }

        void Initialize(int duration, int current) {
            this.current = current;
            this.duration = duration;
        }

        public int Duration {
            get {
                return this.duration;
            }
            set {
                this.duration = value;
                // The new value is stored before the check, so a rejected zero remains in the
                // field after the throw.
                if (this.duration == 0) {
                    throw new Exception("You set it to 0, why the fuck did you do that?");
                }
            }
        }

        public bool TickComplete() {
            if (((current = (current = current + 1) % duration) == 0)) {
                return true;
            }

            return false;
        }

        public bool IsComplete() {
            if (((current) % duration == 0)) {
                return true;
            }

            return false;
        }

        public void Reset() {
            this.current = 0;
        }
    }
}
