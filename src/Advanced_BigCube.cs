using UnityEngine;

 public class Advanced_BigCube : MonoBehaviour
    {
        /// <summary>
        /// Cube's start scale.
        /// </summary>
        private Vector3 startScale;

        void Start()
        {
            //Get the start scale.
            startScale = transform.localScale;
        }

        /// <summary>
        /// Growth past the start scale is undone each frame; shrinking is left alone.
        /// </summary>
        void Update()
        {
            //Check if we're too big.
            if (transform.localScale.sqrMagnitude > startScale.sqrMagnitude)
            {
                //Set us back to our orginal scale.
                transform.localScale = startScale;
            }
        }
    }
