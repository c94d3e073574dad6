/*
 * When this ball enters a trigger collider, it subtracts its weight from the hit Block's depth and
 * works out a score. It then either updates the block's label or, once the depth is used up,
 * breaks the block into 20 physics cubes. Those cubes are added to the Game component's
 * particleList, and the score is sent to the object named "GameObject". Only a ball whose index is
 * 0 does any of this.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    public int index;
    public float weight;
    public float radius;

    void Start()
    {
    }

    void Update()
    {
    }

    void OnTriggerEnter(Collider collider)
    {
        var game = GameObject.Find("GameObject");
        var particleList = game.GetComponent<Game>().particleList;
        if (index == 0)
        {
            var blockObj = collider.gameObject;
            var block = blockObj.GetComponent<Block>();
            int score;
            if (weight < 1f) {
                // Checks whether the depth left after the hit is within 0.01 of a whole number.
                // For example, depth 3.5 and weight 0.5 leave 3.0, so the score is 1; depth 3.3
                // leaves 2.8, so the score is 0.
                if (Mathf.Abs(block.depth - weight - Mathf.RoundToInt(block.depth - weight)) < 0.01f) {
                    score = 1;
                } else {
                    score = 0;
                }
            } else {
                // Uses the depth before the hit. For example, depth 2.5 and weight 3 give min(2,
                // 3) = 2.
                score = Mathf.Min(Mathf.FloorToInt(block.depth), Mathf.FloorToInt(weight));
            }

            block.depth -= weight;
            var label = block.label;
            // The 0.01 margin lets a depth worn down by float error count as zero. CeilToInt
            // rounds a leftover of 2.5 up, so the label shows 3.
            if (block.depth > 0.01f)
            {
                label.GetComponent<UnityEngine.UI.Text>().text = "" + Mathf.CeilToInt(block.depth);
            }
            else
            {
                Vector3 localPosition = blockObj.transform.localPosition;
                Color color = blockObj.GetComponent<MeshRenderer> ().material.color;
                // Each cube takes the block's colour, is placed within 40 units of the block, and
                // gets a forward z velocity of 1000 plus random spread.
                for (int i = 0; i < 20; i++) {
                    var particleObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
                    particleObj.name = "Particle:" + i;
                    var r = particleObj.GetComponent<MeshRenderer>();
                    r.material = new Material(Shader.Find ("Glossy"));
                    r.material.color = color;
                    particleObj.transform.localPosition = localPosition + new Vector3(Random.Range(-40f, 40f), Random.Range(-40f, 40f), Random.Range(-40f, 40f));
                    particleObj.transform.localScale = Vector3.one * Random.Range(3f, 10f);
                    particleObj.transform.Rotate(new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f)));
                    var particleRB = particleObj.AddComponent<Rigidbody>();
                    particleRB.velocity = new Vector3(0f, 0f, 1000f) + new Vector3(Random.Range(-2000f, 2000f), Random.Range(-2000f, 2000f), Random.Range(-2000f, 2000f));
                    particleList.Add(particleObj);
                }
                Destroy(label);
                Destroy(blockObj);
            }
            // The score is sent whether or not the block was destroyed, and it can be 0.
            game.SendMessage("OnBallTriggerEnter", score);
        }
    }
}
