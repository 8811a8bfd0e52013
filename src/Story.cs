/*
 * Runs the story as numbered events. onEvent accepts only an id higher than the current one,
 * pauses the game, adds cities to the map for some events, and shows a message panel with that
 * event's caption and text. Finishing buildings 6, 9 and 18 raises events 2 to 4, and Game raises
 * 5 when the days run out. Once at 5, Game stops ticking.
 */
using UnityEngine;
using UnityEngine.UI;

public class Story: MonoBehaviour 
{
	public RectTransform message_parent;
	public PanelMessage message_instance;
	static public int current_event;
	static private Story instance;

	private void Start()
	{
		instance = this;
		// current_event is static, so it is reset at every scene start.
		current_event = 0;
	}

	static public void onEvent(int id)
	{
		// Repeated or earlier ids are ignored, so each message appears once and the story never
		// goes back.
		if (id <= current_event)
			return;

		current_event = id;

		// Speed 0 pauses time, and RefreshAll enables every speed button again.
		ButtonGameSpeed.current_value = 0;
		ButtonGameSpeed.RefreshAll();

		string s1 = "";
		string s2 = "";

		switch (id) {
			case 1:
				s1 = "Здравствуйте, товарищ Королёв";
				// AddRandomCity runs while the text is built, so the city exists when the message
				// names it.
				s2 = "Решением комиссии вы назначены руководителем космической программы СССР. Ваша первостпенная задача наладить производство и построить лабораторию." +
					"\n\nНаправляем вас в ЗАТО " + PanelMap.instance.AddRandomCity().city_name + ". Рассчитываем на ответственное отношение, будущее Родины в ваших руках." +
					"\n\nПожалуйста не сворачивайте игру - она сломается.";
				break;
			case 2:
				s1 = "Лаборатория построена";
				s2 = "Теперь можно перейти к строительству конструкторского бюро в котором будут вестить инженерные разработки." +
					"\n\nРуководство высоко оценило ваши результаты и основало новый город " + PanelMap.instance.AddRandomCity().city_name + " для увеличения темпа работ.";
				break;
			case 3:
				s1 = "Спутник-1";
				s2 = "Исследуйте и разработайте основные узлы и осуществите запуск спутника." +
					"\n\nМы уверены что США так же работает над этой задачей, необходимо во что бы то ни стало опередить их в этой гонке!" +
					"\n\nПод ваше руководство предоставляются ЗАТО " + PanelMap.instance.AddRandomCity().city_name + " и " + PanelMap.instance.AddRandomCity().city_name + ".";
				break;
			case 4:
				s1 = "Запуск прошёл успешно!";
				s2 = "Ракета успешно вывела на орбиту первый в мире искусственный спутник Земли. Поздравляем вас с первым успехом на пути покорения космоса. Космическая отрасль растёт и мы предоставляем вам ещё три города." + 
					"\n\nНаши теоретики уже строят планы по запуску спутников, управляемым полетам и миссиям к далеким объектам солнечной системы. Следите за обновлениями.";
					// These cities are added without being named in the message.
					PanelMap.instance.AddRandomCity();
					PanelMap.instance.AddRandomCity();
					PanelMap.instance.AddRandomCity();
				break;

			case 5:
				s1 = "Миссия провалена";
				s2 = "США успешно осуществило запуск первого искусственного спутника Земли." + 
					"\n\nВы освобождаетесь от своей должности, расследованием причин займется специальная комиссия.";
				break;
		}

		// An id outside 1 to 5 still opens a panel, with empty caption and text.
		PanelMessage panel = Instantiate(instance.message_instance);
		panel.GetComponent<RectTransform>().SetParent(instance.message_parent, false);
		panel.Init(s1, s2);
	}
}
