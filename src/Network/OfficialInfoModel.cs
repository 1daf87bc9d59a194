/*
 * Two aParam subclasses hold an official notice and its list of body sections. Each one writes
 * itself out as a JSON string by hand and fills itself from a parsed dictionary.
 * cOfficialInfoParam owns an array of cOfficialInfoBodyParam: its Serialize nests each body's own
 * JSON through Serialize_ObjectArr, and its Deserialize rebuilds the bodies from the "bodies" list
 * through Deserialize_ObjectArr. The keys Serialize writes match the keys Deserialize reads, so a
 * rename must be made on both sides. Every string field must be non-null before Serialize, because
 * each is read through ToString.
 */
using System.Collections.Generic;



namespace Samurai.Network
{
	/// <summary>
	/// One body section of a notice: its text, an image URL with a width and height, and scene and
	/// param name strings.
	/// </summary>
	public class cOfficialInfoBodyParam : aParam
	{
		private string m_body;
		private string m_body_img_url;
		private int m_img_width;
		private int m_img_height;
		private string m_scene_name;
		private string m_param_name;

		public string body { get { return m_body; } set { m_body = value; } }
		public string body_img_url { get { return m_body_img_url; } set { m_body_img_url = value; } }
		public int img_width { get { return m_img_width; } set { m_img_width = value; } }
		public int img_height { get { return m_img_height; } set { m_img_height = value; } }
		public string scene_name { get { return m_scene_name; } set { m_scene_name = value; } }
		public string param_name { get { return m_param_name; } set { m_param_name = value; } }

		// シリアライズ
		public override string Serialize()
		{
			string json = "";
			json += "{";
			// body goes through MiniJSON.Json.Serialize, which adds its own surrounding quotes and
			// escaping, so no literal quotes are added around it here.
			json += "\"body\":" + MiniJSON.Json.Serialize(m_body.ToString()) + ",";
			json += "\"body_img_url\":\"" + m_body_img_url.ToString() + "\",";
			// Width and height are written unquoted, so 640 and 360 give "img_width":640 and
			// "img_height":360.
			json += "\"img_width\":" + m_img_width.ToString() + ",";
			json += "\"img_height\":" + m_img_height.ToString() + ",";
			json += "\"scene_name\":\"" + m_scene_name.ToString() + "\",";
			json += "\"param_name\":\"" + m_param_name.ToString() + "\",";
			json += "}";
			return json;
		}

		// デシリアライズ
		public override void Deserialize( Dictionary<string, object> dict )
		{
			// Reads back the same six keys Serialize writes, using the base-class helpers
			// GetString and Cast<int>, and overwrites every field on each call.
			m_body = GetString( dict, "body");
			m_body_img_url = GetString( dict, "body_img_url");
			m_img_width = Cast<int>(dict, "img_width");
			m_img_height = Cast<int>(dict, "img_height");
			m_scene_name = GetString( dict, "scene_name");
			m_param_name = GetString( dict, "param_name");
		}
	}

	//! お知らせ情報
	public class cOfficialInfoParam : aParam
	{
		private int m_id;
		private int m_category_id;
		private int m_sub_category_id;
		private int m_priority;
		private string m_published_at;
		private string m_last_updated_at;
		private string m_title;
		private string m_title_img_url;
		/// <summary>
		/// Starts as an empty array, so a fresh instance has an array to pass to
		/// Serialize_ObjectArr before Deserialize has run.
		/// </summary>
		private cOfficialInfoBodyParam[] m_bodies = new cOfficialInfoBodyParam[]{};
		private string m_badge_display;
		private int m_official_update_type;
		private string m_header_img_url;
	
		public int id { get { return m_id; } set { m_id = value; } }
		public int category_id { get { return m_category_id; } set { m_category_id = value; } }
		public int sub_category_id { get { return m_sub_category_id; } set { m_sub_category_id = value; } }
		public int priority { get { return m_priority; } set { m_priority = value; } }
		public string published_at { get { return m_published_at; } set { m_published_at = value; } }
		public string last_updated_at { get { return m_last_updated_at; } set { m_last_updated_at = value; } }
		public string title { get { return m_title; } set { m_title = value; } }
		public string title_img_url { get { return m_title_img_url; } set { m_title_img_url = value; } }
		public cOfficialInfoBodyParam[] bodies { get { return m_bodies; } set { m_bodies = value; } }
		public string badge_display { get { return m_badge_display; } set { m_badge_display = value; } }
		public int official_update_type { get { return m_official_update_type; } set { m_official_update_type = value; } }
		public string header_img_url { get { return m_header_img_url; } set { m_header_img_url = value; } }

		// シリアライズ
		public override string Serialize()
		{
			string json = "";
			json += "{";
			// Integer fields are written unquoted through ToString, so id 12 and priority 3 give
			// "id":12 and "priority":3.
			json += "\"id\":" + m_id.ToString() + ",";
			json += "\"category_id\":" + m_category_id.ToString() + ",";
			json += "\"sub_category_id\":" + m_sub_category_id.ToString() + ",";
			json += "\"priority\":" + m_priority.ToString() + ",";
			json += "\"published_at\":\"" + m_published_at.ToString() + "\",";
			json += "\"last_updated_at\":\"" + m_last_updated_at.ToString() + "\",";
			// title goes through MiniJSON.Json.Serialize, as body does in the section class, so
			// that call supplies the quotes itself.
			json += "\"title\":" + MiniJSON.Json.Serialize(m_title.ToString()) + ",";
			json += "\"title_img_url\":\"" + m_title_img_url.ToString() + "\",";
			// Each body's Serialize output is nested here as a JSON array by the base-class helper
			// Serialize_ObjectArr.
			json += "\"bodies\":" + Serialize_ObjectArr(m_bodies) + ",";
			json += "\"badge_display\":\"" + m_badge_display.ToString() + "\",";
			json += "\"official_update_type\":" + m_official_update_type.ToString() + ",";
			json += "\"header_img_url\":\"" + m_header_img_url.ToString() + "\",";
			json += "}";
			return json;
		}

		// デシリアライズ
		public override void Deserialize( Dictionary<string, object> dict )
		{
			m_id = Cast<int>(dict, "id");
			m_category_id = Cast<int>(dict, "category_id");
			m_sub_category_id = Cast<int>(dict, "sub_category_id");
			m_priority = Cast<int>(dict, "priority");
			m_published_at = GetString( dict, "published_at");
			m_last_updated_at = GetString( dict, "last_updated_at");
			m_title = GetString( dict, "title");
			m_title_img_url = GetString( dict, "title_img_url");
			// Each element of the "bodies" list becomes a new cOfficialInfoBodyParam through
			// Deserialize_ObjectArr, and the result replaces the whole array rather than merging
			// into it.
			m_bodies = Deserialize_ObjectArr<cOfficialInfoBodyParam>( GetList( dict, "bodies", false ), false );
			m_badge_display = GetString( dict, "badge_display");
			m_official_update_type = Cast<int>(dict, "official_update_type");
			m_header_img_url = GetString( dict, "header_img_url");
		}
	}
}
