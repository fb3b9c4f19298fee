/*
 * Plain field record; the name and description are held as ushort values, while the swf name and
 * pay type are strings.
 */
using UnityEngine;

public class DrawCardData {
	public ushort draw_card_id;
	public ushort draw_card_name;
	public ushort draw_card_desc;
	public string draw_card_swf_name;
	public ushort star_1;
	public ushort star_2;
	public ushort star_3;
	public ushort star_4;
	public ushort star_5;
	public ushort draw_card_num;
	public string draw_card_pay_type;
	public ushort draw_card_pay;
}
