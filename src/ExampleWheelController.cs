/*
 * Spins a rigidbody about its local X axis from the up and down arrow keys. It feeds the resulting
 * spin speed to a motion-vector shader property.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    private Rigidbody m_Rigidbody;
    public float acceleration;
    public Renderer motionVectorRenderer;

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody> ();
        // Raised so the wheel can spin up to 100 rad/s before the physics engine clamps it.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);

        // Maps spin to a shader value: an angular velocity of -20 rad/s gives 0.2, and -40 rad/s
        // gives 0.4, which the clamp below cuts to 0.25.
        float amount = -m_Rigidbody.angularVelocity.x / 100;

        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(amount, -0.25f, 0.25f));
    }

}
