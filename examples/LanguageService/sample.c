/* A small C file */
static int counter = 0;

int add(int a, int b)
{
    // adds two numbers
    return a + b;
}

int main(void)
{
    char *text = "hello";
    while (counter < 10) {
        counter = add(counter, 1);
    }
    return counter;
}
