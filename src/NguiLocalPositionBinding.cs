using UnityEngine;

[AddComponentMenu("NGUI/NData/Local Position Binding")]
[System.Serializable]
/// <summary>
/// Поведение, используемое для привязки значения локальной позиции к произвольному вектору.
/// </summary>

public class NguiLocalPositionBinding : NguiPollingVector3Binding
{

	/// <summary>
	/// Кэширует значение локальной позиции для последующей обработки.
	/// </summary>
	public Vector3 PathValue;
	/// <summary>
	/// Вектор, используемый для умножения значения позиции при выводе.
	/// </summary>
	public Vector3 mul = Vector3.one;
	/// <summary>
	/// Вектор, используемый для аддитивной компенсации позиции при выводе.
	/// </summary>
	public Vector3 add = Vector3.zero;

	void	Update()
	{
		// Other changes to localPosition are overwritten by PathValue each frame.
		if (gameObject.transform.localPosition != PathValue)
			gameObject.transform.localPosition = new Vector3(PathValue.x, PathValue.y, PathValue.z);
	}

	protected override Vector3 GetValue()
	{
		Vector3 vec = gameObject.transform.localPosition;
		vec.x -= add.x;
		vec.y -= add.y;
		vec.z -= add.z;
		// A zero scale leaves that axis undivided, with only the offset removed.
		if (Mathf.Abs(mul.x) > float.Epsilon)
			vec.x /= mul.x;
		if (Mathf.Abs(mul.y) > float.Epsilon)
			vec.y /= mul.y;
		if (Mathf.Abs(mul.z) > float.Epsilon)
			vec.z /= mul.z;
		return vec;
	}
	
	protected override void SetValue(Vector3 value)
	{
		PathValue = new Vector3(value.x * mul.x + add.x, value.y * mul.y + add.y, value.z * mul.z + add.z);
		// Per axis, position = value * mul + add; x=3, mul.x=2, add.x=1 gives 7, which GetValue
		// maps back to 3.
		gameObject.transform.localPosition = PathValue;
	}
}
