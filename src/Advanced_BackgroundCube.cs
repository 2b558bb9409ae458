using UnityEngine;

 /// <summary>
 /// Shrinks uniformly each frame while spinning on a random axis, and destroys itself when the
 /// scale reaches zero.
 /// </summary>
 public class Advanced_BackgroundCube : MonoBehaviour
    {
        /// <summary>
        /// How fast it will decay.
        /// </summary>
        public float DecaySpeed = 1f;
        /// <summary>
        /// How fast it will rotate.
        /// </summary>
        public float RotationSpeed = 1f;
        
        //Private
        /// <summary>
        /// It's original scale.
        /// </summary>
        private float startScale;
        /// <summary>
        /// It's rotational axis.
        /// </summary>
        Vector3 axis;
        
        void Start()
        {
            startScale = transform.localScale.x;
            // Random.Range with ints excludes the upper bound, so each angle lies in 0 to 358.
            axis = Quaternion.Euler(Random.Range(0, 359), Random.Range(0, 359), Random.Range(0, 359)) * Vector3.forward;
        }

        // Update is called once per frame
        void Update()
        {
            // Decay is scaled by the start size, so lifetime is 1/DecaySpeed seconds whatever the
            // size: 0.5 gives 2 s.
            float scale = transform.localScale.x - DecaySpeed * Time.deltaTime * startScale;

            // Destroyed before a zero or negative scale is applied.
            if (scale <= 0f)
            {
                Destroy(gameObject);
                return;
            }

            transform.localScale = Vector3.one * scale;
            // RotationSpeed is in turns per second.
            transform.Rotate(axis, RotationSpeed * 360f * Time.deltaTime);
        }
    }
