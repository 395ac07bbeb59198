/*
 * Builds localization from the game definitions. Create sets the default locale as current, stores
 * the GameDefManager and calls Initialize. Initialize puts each string item into a
 * StaticMessageSource under simplified Chinese and English and wraps it in the accessor that
 * AppContext binds.
 */
using UnityEngine;

public class I18nCfg
{
	public string DefaultLocale;

	StaticMessageSource _messageSource;

	MessageSourceAccessor _messageSourceAccessor;

	public static I18nCfg Create(string defaultLocale, GameDefManager gameDefManager)
	{
		var cfg = new I18nCfg();
		cfg.DefaultLocale = defaultLocale;
		LocaleContextHolder.SetLocale(defaultLocale);
		cfg.GameDefManager = gameDefManager;
		cfg.Initialize();
		return cfg;
	}

	[Inject]
	public GameDefManager GameDefManager { get; set; }
	
	public MessageSourceAccessor MessageSourceAccessor
	{
		get { return _messageSourceAccessor; }
	}

	[PostConstruct]
	public void Initialize()
	{
		var messageSource = new StaticMessageSource();
		var items = GameDefManager.GetStringItems();
		// With no items the source stays empty, but the accessor is still created.
		if(items!=null)
			foreach (var item in items) {
				AddMessageTo(messageSource, item.code, Locale.SIMPLIFIED_CHINESE, item.zhcnValue);
				AddMessageTo(messageSource, item.code, Locale.ENGLISH, item.enValue);
			}
		_messageSource = messageSource;
		_messageSourceAccessor = new MessageSourceAccessor(messageSource);
	}

	void AddMessageTo(StaticMessageSource source, string code, string locale, string msg)
	{
		// An entry with a blank code or text is skipped per locale, so one language can be missing
		// while the other is added.
		if (StringUtils.HasText(code) && StringUtils.HasText(msg))
			source.AddMessage(code, locale, msg);
	}
}
