// The int is the amount of gold bought.
public delegate void OnMoneyPurchased(int money);

public delegate void OnActionDone();

// The int is the index of the ad network that showed the video.
public delegate void OnVideoWatched(int index);
