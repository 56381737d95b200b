/*
 * On a random roll, knocks the target jumpDistance tiles by starting MovingObject.Jump on it,
 * unless the target is jump-immune. The direction comes from the target's facing, the source's
 * facing, or the preset facing field.
 */
using UnityEngine;

public class Jump : Effect 
{
    public int jumpDistance = 3;
    public Facing facing;
    public Direction direction;
    public int percentChance = 50;
    public bool faceAway;

    public enum Direction
    {
        Target,
        Self,
        Predefined
    }


    public override void OnEffectApplied(GameObject target, GameObject src = null)
    {
        // Random.Range with ints returns 0–99, so 50 passes half the time, 100 always passes and 0
        // never does.
        if (Random.Range(0, 100) < percentChance)
        {
            base.OnEffectApplied(target, src);

            switch (direction)
            {
                case Direction.Target:
                    // Writes into the facing field, so the picked direction persists on this
                    // effect object.
                    facing = target.GetComponent<BaseAnimManager>().facing;
                    break;

                case Direction.Self:
                    // Self needs a non-null src that carries a BaseAnimManager.
                    facing = src.GetComponent<BaseAnimManager>().facing;
                    break;

                case Direction.Predefined:
                    break;
            }
            

            MovingObject subject = target.GetComponent<MovingObject>();

            if (subject != null)
            {
                //Immune? Nothing!
                if (target.tag != "Hero" && !target.GetComponent<EnemyInstance>().immuneToJump)
                    subject.StartCoroutine((subject.Jump(jumpDistance, facing, faceAway)));

                else if (target.tag == "Hero" && !target.GetComponent<HeroInstance>().immuneToJump)
                    subject.StartCoroutine((subject.Jump(jumpDistance, facing, faceAway)));
            }
        }
    }
}
