using System.Collections.Generic;
using Alnetix.World.GameObjects;

namespace Alnetix.World.Controllers.AI
{
    /// <summary>
    /// Holds an AI for every enemy molecule in the world, updates them, and drops those whose
    /// molecule is gone.
    /// </summary>
    class AIManager
    {
        private List<AI> mAIList = new List<AI>();
        /// <summary>
        /// Index in mAIList of the molecule NextTarget gave last; -1 before the first read.
        /// </summary>
        private int mNextTargetIndex = -1;

        public List<AI> AIList
        {
            get { return mAIList; }
        }

        /// <summary>
        /// Gets the next live enemy within the 1000 units the player keeps a target at, going
        /// round the list in the order the enemies were added, so each read gives the one after
        /// the last. Null when there is none.
        /// </summary>
        public ControllerObject NextTarget
        {
            get
            {
                int count = mAIList.Count;
                for (int i = 1; i <= count; i++)
                {
                    int index = (mNextTargetIndex + i) % count;
                    ControllerObject molecule = mAIList[index].Molecule;
                    if (!molecule.NeedRemoval && molecule.DistanceTo(GameWorld.Player.PlayerObject) <= 1000.0f)
                    {
                        mNextTargetIndex = index;
                        return molecule;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gives the molecule an AI, which makes it act from the next Update on.
        /// </summary>
        public void AddAI(ControllerObject molecule)
        {
            mAIList.Add(new AI(molecule));
        }

        public void Clear()
        {
            mAIList.Clear();
        }

        /// <summary>
        /// Drops the AIs of molecules that are killed or removed, then updates the enabled ones.
        /// </summary>
        public void Update()
        {
            mAIList.RemoveAll(ai => ai.Molecule.NeedRemoval);
            mAIList.ForEach(ai =>
            {
                if (ai.Enabled)
                    ai.Update();
            });
        }
    }
}
