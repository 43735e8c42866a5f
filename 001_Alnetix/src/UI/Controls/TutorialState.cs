namespace Alnetix.UI.Controls
{
    public enum TutorialState
    {
        //Intro state in the text.
        ForwardBackward = 0,     //0. Simple Straight
        SideStrafe = 1,          //1. Simple side to side movement using the A & D keys
        MoveReticle = 2,         //2. Chapter: The Target Reticle  2. CONTROLS, How to control the target reticle
        Stopping = 3,            //3. automatically goes.   In state 2, if 2s passes it goes on
        EnergyCollecting = 4,    //4. Scooping up the Energy for ammo. 
        Firing = 5,              //5. Player scoops, collects some amount of charge then it goes on
        Targeting = 6,           //6. This will tell the player that there are enemies. State 6.
        Attacking = 7,           //7. Will tell the player that the enemy is attacking and they should avoid them. State 7
        LosingHealth = 8,        //8.If the player gets shot first, then it tells them to watch the housing. State 8
        DimensionCenter = 9,     //9. The player will fall on the grav tube and grabs the 4th dimension atom, chapter transition.
        FindAtom = 10,           //10. The 3D dimension grav tube indicator points them towards the atom. 
        PickupAtom = 11,         //11. The BD Atom is picked up and the arrow stops pointing at the Dimension Atom, chapter transition.
        ExplainReality = 12,     //12. The physics behind the dimensions is explained.
        ShiftDimension = 13,     //13. The player presses select to switch dimension.
        Congratuation = 14,       //14. After the player switches dimensions, the user is congratulated in the process
        Finish = 15               //15. The Arrow points to the plus sign in the health bar, chapter transition.
    }
}
