/*
 * Sets up persistent game state when the scene loads. It caps the frame rate, keeps its object
 * across scene loads, and fills in or repairs PlayerPrefs entries that other code reads. Awake
 * runs before Start, so the player name and tutorial flag are ready before the coin balance is
 * checked. RandomName builds a default display name from two word lists, and other code can call
 * it because it is static.
 */
using System;
using UnityEngine;

public class GameController : MonoBehaviour { 
	void Awake() {
		// Asks Unity to aim for 60 frames per second.
		Application.targetFrameRate = 60;

		// Keeps this object and its components alive when a new scene is loaded.
		DontDestroyOnLoad(gameObject);

		// These run on every launch, not only when the keys are missing, so both values are 1
		// after each start whatever was saved before.
		PlayerPrefs.SetInt("mchead", 1);
		PlayerPrefs.SetInt("mcbody", 1);
		
		// A name is generated only on the first launch, and later launches keep the stored one.
		if (!PlayerPrefs.HasKey("playerName"))
		{
			PlayerPrefs.SetString("playerName", RandomName());
		}
		
		// The older hasDoneTutorial key is removed whenever it exists and is never read into
		// TutorialManager; only hasDoneTutorial2 is.
		if (PlayerPrefs.HasKey("hasDoneTutorial"))
		{
			PlayerPrefs.DeleteKey("hasDoneTutorial");
		}
		
		// Without this key, TutorialManager.hasDoneTutorial keeps the value it already has. Any
		// stored value other than 1 counts as false.
		if (PlayerPrefs.HasKey("hasDoneTutorial2"))
		{
			TutorialManager.hasDoneTutorial = PlayerPrefs.GetInt("hasDoneTutorial2") == 1;
		}
	}
	
	void Start() {
		// A first launch starts with 240 coins. A stored negative balance is replaced by 1000, and
		// zero or positive balances are left unchanged.
		if (!PlayerPrefs.HasKey("NumCoins"))
		{
			PlayerPrefs.SetInt("NumCoins", 240);
		}
		else if (PlayerPrefs.GetInt("NumCoins") < 0)
		{
			PlayerPrefs.SetInt("NumCoins", 1000);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Adjectives used as the first word of a generated name. Each pick is uniform over the array's
	/// indices, so the order has no effect.
	/// </summary>
	private static string[] firstNames = {"Armored", "Airborne", "Athletic", "Artistic", "Angsty", "Anxious", "Altruistic", "Ancient", "Arctic", "Addicted", "Aggressive", "Agitated", "Amicable", "Angry", "Adorable", "Adventurous", "Affectionate", "Agile", "Alert", "Alluring", "Angelic", "Antique", "Artificial", "Autonomous", "Awful", "Awesome", "Awkward", "Bubbly", "Bouncy", "Battered", "Blinged Out", "Burpy", "Ballsy", "Bumpy", "Bipedal", "Bad", "Bashful", "Bearded", "Beautiful", "Berserk", "Belligerent", "Bitter", "Bloodless", "Bloody", "Braggy", "Brave", "Brutal", "Blonde", "Blushing", "Brilliant", "Buff", "Crafty", "Complex", "Criminal", "Calculating", "Chill", "Chocolate", "Callous", "Chuffed", "Chafed", "Candied", "Casual", "Claustrophobic", "Caring", "Capable", "Calm", "Cerebral", "Chatty", "Cheerful", "Chipper", "Chewy", "Chunky", "Classless", "Classy", "Clueless", "Clumsy", "Cloaked", "Cocky", "Confused", "Daft", "Dapper", "Dramatic", "Dilligent", "Dangerous", "Dainty", "Daring", "Dark", "Dazed", "Dizzy", "Dead", "Decisive", "Devout", "Depressed", "Dirty", "Disgusting", "Disgruntled", "Divine", "Dishonest", "Dreadful", "Drunk", "Dumb", "Dull", "Dopey", "Dreamy", "Eager", "Efficient", "Egotistical", "Electric", "Elegant", "Energetic", "Enlightened", "Enthusiastic", "Euphoric", "Excited", "Experienced", "Expert", "Elderly", "Eternal", "European", "Fancy", "Fat", "Fair", "Faithful", "Fearless", "Fearful", "Ferocious", "Fiendish", "Flashy", "Flirtatious", "Foul", "Foolish", "Farting", "Fresh", "Funky", "Funny", "Furious", "Feminine", "Fantabulous", "Filthy", "Flabby", "Flaccid", "Fungal", "Gassy", "Gentle", "Generous", "Gifted", "Gleeful", "Gloomy", "Good", "Goofy", "Guardian", "Ghostly", "Grotesque", "Happy", "Hateful", "Handsome", "Healthy", "Heartless", "Heavy", "Helpless", "Helpful", "Homeless", "Honest", "Homely", "Humble", "Hungry", "Hairy", "Hipster", "Idiotic", "Ill", "Illogical", "Immature", "Impulsive", "Impure", "Infantile", "Intelligent", "Impressive", "Irritable", "Irritating", "Itchy", "Important", "Jealous", "Jittery", "Joyful", "Jolly", "Judgemental", "Juvenile", "Kind", "Killer", "Keen", "Lame", "Lazy", "Liquid", "Lethargic", "Lively", "Lonely", "Loyal", "Lucky", "Large", "Lanky", "Loose", "Mad", "Mean", "Merry", "Meddlesome", "Messy", "Miserable", "Modest", "Moronic", "Metallic", "Molten", "Marvelous", "Modern", "Muscular", "Meaty", "Moonlit", "Magic", "Magnificent", "Moldy", "Narcissistic", "Nasty", "Nocturnal", "Nagging", "Needy", "Natural", "Nervous", "Nutty", "Normal", "Nervous", "Oafish", "Obscene", "Obnoxious", "Obsessed", "Odd", "Optimistic", "Opinionated", "Orderly", "Outraged", "Old", "Ordinary", "Overweight", "Primal", "Painted", "Pasty", "Patriotic", "Perfect", "Perky", "Petite", "Pesky", "Petulant", "Pierced", "Pimply", "Pleasant", "Polite", "Poor", "Popular", "Positive", "Proficient", "Pure", "Punctual", "Quiet", "Queasy", "Quizzical", "Quaint", "Quick", "Radical", "Reckless", "Rebellious", "Retired", "Relaxed", "Remorseless", "Repelling", "Reluctant", "Restless", "Rigid", "Romantic", "Rude", "Ruthless", "Raw", "Ripped", "Russian", "Revolver", "Raging", "Sad", "Sadistic", "Solid", "Sarcastic", "Samoan", "Saucy", "Sultry", "Savage", "Scared", "Scruffy", "Senile", "Seedy", "Selfish", "Shy", "Shiny", "Stealth", "Sick", "Skinny", "Sleepy", "Sloppy", "Slim", "Slothful", "Sloshed", "Smart", "Small", "Smooth", "Sober", "Sociopathic", "Sparkling", "Splendid", "Spiteful", "Spiritual", "Stout", "Stern", "Stocky", "Strange", "Stupid", "Strong", "Stinky", "Surly", "Supple", "Swollen", "Sweet", "Tactless", "Tall", "Tantalizing", "Terrible", "Tender", "Testy", "Thankless", "Thirsty", "Tidy", "Timid", "Trustful", "Teenaged", "Thick", "Thin", "Tiny", "Twinkly", "Ugly", "Ultimate", "Unimpressive", "Underachieving", "Uncle", "Uppity", "Useless", "Vain", "Vengeful", "Versatile", "Vigilant", "Vile", "Vindictive", "Vicious", "Vulgar", "Vibrant", "Viscous", "Waxy", "Warm", "Wacky", "Weary", "Wicked", "Witty", "Wise", "Worried", "Wonderful", "Weak", "Wasteful", "Welsh", "Worthless", "Xenophobic", "Yellow", "Yucky", "Youthful", "Zany", "Zealous", "Zesty"};
	/// <summary>
	/// Animal nouns used as the second word. Some entries contain spaces, so a name can have more
	/// than two words.
	/// </summary>
	private static string[] lastNames = {"Aardvark", "Ant", "Angelfish", "Albatross", "Anteater", "Antalope", "Armadillo", "Albacore", "Boar", "Billygoat", "Boa", "Bumblebee", "Baboon", "Badger", "Barnacle", "Bat", "Barracuda", "Bear", "Beaver", "Beetle", "Bison", "Bobcat", "Bloodhound", "Buffalo", "Bulldog", "Bullfrog", "Butterfly", "Crow", "Cat", "Carp", "Camel", "Catfish", "Centipede", "Chameleon", "Cheetah", "Chicken", "Chihuahua", "Chimpanzee", "Chipmunk", "Clam", "Cockroach", "Cougar", "Coyote", "Crab", "Cow", "Crocodile", "Cuttlefish", "Dog", "Dingo", "Dalmation", "Deer", "Dodo", "Dolphin", "Donkey", "Dragonfly", "Duck", "Dugong", "Elephant", "Eel", "Eagle", "Earwig", "Emu", "Falcon", "Ferret", "Fish", "Flamingo", "Flounder", "Fox", "Frog", "Gecko", "Gerbil", "Goose", "Gorilla", "Guppy", "Giraffe", "Goat", "Hippo", "Hog", "Hammerhead", "Hamster", "Harrier", "Hedgehog", "Heron", "Honey Bee", "Hound", "Horse", "Hummingbird", "Hyena", "Iguana", "Impala", "Jackal", "Jaguar", "Jellyfish", "Kangaroo", "Killer Whale", "Koala", "King Crab", "Lemming", "Lemur", "Leopard", "Lion", "Liger", "Lionfish", "Llama", "Lobster", "Lynx", "Manta Ray", "Macaw", "Magpie", "Manatee", "Meerkat", "Millipede", "Mole", "Mongoose", "Monkey", "Moose", "Moth", "Mouse", "Mule", "Mussel", "Neanderthal", "Newt", "Ocelot", "Octopus", "Opossum", "Ostrich", "Oyster", "Otter", "Panda", "Panther", "Parrot", "Peacock", "Pelican", "Penguin", "Pig", "Pheasant", "Piranha", "Platypus", "Polar Bear", "Poodle", "Porcupine", "Possum", "Prawn", "Pug", "Puffin", "Puma", "Quail", "Quokka", "Rabbit", "Raccoon", "Rat", "Rattlesnake", "Reindeer", "Rhinoceros", "Robin", "Rottweiler", "Salamander", "Scorpion", "Sea Lion", "Sea Slug", "Sea Turtle", "Seahorse", "Seal", "Serval", "Sheep", "Shih Tzu", "Shrimp", "Skunk", "Sloth", "Snail", "Snake", "Sparrow", "Sperm Whale", "Spider Monkey", "Squid", "Squirrel", "Starfish", "Stingray", "Sun Bear", "Swan", "Turtle", "Vampire", "Vampire Bat", "Vulture", "Wallaby", "Warthog", "Walrus", "Wasp", "Weasel", "Whale", "Wildebeest", "Wolf", "Wolverine", "Wombat", "Woodpecker", "Yak", "Zebra", "Zebu"};

	public static string RandomName()
	{
		// The int overload of Random.Range excludes its maximum, so indices run from 0 to
		// Length-1; for example, Range(0, 3) returns 0, 1 or 2. Both arrays are non-empty, so the
		// result is always two entries joined by a space, such as "Happy Otter".
		return firstNames[UnityEngine.Random.Range(0, firstNames.Length)] + " " + lastNames[UnityEngine.Random.Range(0, lastNames.Length)];
	}
}
